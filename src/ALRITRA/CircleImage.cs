using UnityEngine.UI;

namespace ALRITRA
{
    /// <summary>
    /// An Image drawn inside a round mask, as the avatars and the red-envelope icon are.
    /// </summary>
    public class CircleImage : Image
    {
    }
}
