namespace ALRITRA
{
    /// <summary>
    /// EVENT区间: 1000 - 2000
    /// </summary>
    public class TPEventConst
    {
        /// <summary>
        /// 余额修改
        /// </summary>
        public const int EVENT_BALANCE_COIN_CHANGED = 1000;
     
        /// <summary>
        /// 提现类型
        /// </summary>
        public const int EVENT_THIRD_PART_TYPE_CHANGED = 1001;

        /// <summary>
        /// 微信信息修改
        /// </summary>
        public const int EVENT_WX_INFO_CHANGED = 1002;

        /// <summary>
        /// 登录成功
        /// </summary>
        public const int EVENT_LOGIN_SUCCESS = 1003;

        /// <summary>
        /// 微信体现界面关闭
        /// </summary>
        public const int EVENT_WX_WITHDRAW_CLOSE = 1004;

        /// <summary>
        /// 支付宝提现界面关闭
        /// </summary>
        public const int EVENT_ZFB_WITHDRAW_CLOSE = 1005;

        /// <summary>
        /// 金额修改
        /// </summary>
        public const int EVENT_BALANCE_MOMEY_CHANGED = 1006;

        /// <summary>
        /// 天数修改
        /// </summary>
        public const int EVENT_DAY_CHANGED = 1007;


        /// <summary>
        /// 游戏暂停
        /// </summary>
        public const int EVENT_ON_APPLICATION_PAUSE = 1008;

    }
}
