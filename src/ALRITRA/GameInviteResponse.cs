/*
 * Response envelope whose data holds invitation details and invite status.
 */
using Newtonsoft.Json;

namespace ALRITRA
{
    public class GameInviteResponse : BaseResponse
    {
        public InviteConfig data;
    }
}
