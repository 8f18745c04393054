/*
 * Response envelope shared by all calls; TPRequestMgr treats code 0 as success and fills code and
 * msg itself when it has to build a failure response.
 */
namespace ALRITRA
{
    public class BaseResponse
    {
        public int code;
        public string msg;

        public string error_code;
        public string error_message;
        public string error_trace;
        public string user_tip;
    }
}
