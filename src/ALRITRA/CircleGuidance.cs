using UnityEngine;

namespace ALRITRA
{
    /// <summary>
    /// Round highlight of the newcomer guidance over the bubble envelope.
    /// </summary>
    public class CircleGuidance : MonoBehaviour
    {
    }
}
