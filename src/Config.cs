/// <summary>
/// Shared constants: a portrait reference size, sound and effect resource paths, ad placement
/// labels, remote configuration keys and a stored-preference key. Nothing here runs, and every
/// member is a compile-time constant, so changing a value means recompiling whatever refers to it.
/// </summary>
public class Config
{
    /// <summary>
    /// Its two trailing spaces are part of the value.
    /// </summary>
    public const string DebugKey = "devtag===>>:  ";

    /// <summary>
    /// The portrait reference size is 750 by 1334, so width over height is about 0.562.
    /// </summary>
    public const float ScreenBaseWidth = 750f;
    public const float ScreenBaseHeight = 1334f;
    //背景音效
    public const string BackgroundSound = "Sound/start_mode_bgm";
    //点击音效
    public const string ClickBtnSound = "Sound/click_default_btn";
    //消除普通
    public const string ClearBoxNormalSound = "Sound/clear box_normal";
    //消除彩块
    public const string ClearBoxCubeSound = "Sound/clear box_cube";
    //打碎玻璃
    public const string ClearBoxSound1 = "Sound/clear box_1";
    //打碎玻璃
    public const string ClearBoxSound2 = "Sound/clear box_2";
    //打碎玻璃
    public const string ClearBoxSound3 = "Sound/clear box_3";
    //打碎玻璃
    public const string ClearBoxSound4 = "Sound/clear box_4"; 

    public const string Sign = "Sign";

    /// <summary>
    /// FxPath ends with a slash, so FxPath joined with FxBroken gives "Effect/broken_new" with no
    /// separator added.
    /// </summary>
    public const string FxPath = "Effect/";

    public const string FxBroken = "broken_new";
    /// <summary>
    /// The space before the underscore in these star names is part of each value. So is the space
    /// in the clear-box sound paths above, so any lookup built from them has to keep it.
    /// </summary>
    public const string FxStarBlue = "star _blue";
    public const string FxStarGreen = "star _green";
    public const string FxStarPurple = "star _purple";
    public const string FxStarRed = "star _red";
    public const string FxStarYellow = "star _yellow";
    public const string FxScore = "scores";

    public const string FxPlayGood = "wylb";//完美了不起 消除10个立即消除动画

    /// <summary>
    /// The interstitial, rewarded and native labels are Chinese text values, while the block_
    /// entries after them are ASCII identifiers. The two groups are separate constants, and neither
    /// is derived from the other.
    /// </summary>
    public const string AdBlockRefresh_Interstitial = "插屏-重置";
    public const string AdBlockHammer_Interstitial = "插屏-锤子";
    public const string AdChangeColor_Interstitial = "插屏-刷子";
    public const string AdHead_Interstitial = "插屏-头像-返回";
    public const string AdSet_Interstitial = "插屏-设置-返回";
    public const string AdTurnTable_Interstitial = "插屏-幸运转盘-关闭";
    public const string AdSurpriseRedEnvelope_Interstitial = "插屏-惊喜红包-关闭";
    public const string AdLimitTimeRedEnvelope_Interstitial = "插屏-限时红包-关闭";
    public const string AdSevenGift_Interstitial = "插屏-七日好礼-关闭";
    public const string AdGetDouble_Interstitial = "插屏-领取双倍-关闭";
    public const string AdReceivedSuccess_Interstitial = "插屏-领取成功-关闭";

    public const string AdWithDraw_Rewarded = "激励-提现";

    public const string AdSet_Native = "原生-设置";
    public const string AdBlockRefresh = "block_refresh";
    public const string AdBlockHammer = "block_hammer";
    public const string AdChangeColor = "block_colorchange";
    public const string AdItemDown = "block_clickprops";
    public const string AdBlockAppoen = "block_appopen";

	//SDK CMS

	// 消除进度条奖励
	public const string Bubble_Reward_Control = "Bubble_Reward_Control";
	// 消除分数进度条
	public const string Eliminate_Score_Control = "Eliminate_Score_Control";
	// 方块样式
	public const string Block_Form_Control = "Block_Form_Control";
	// 个性糖果配置
	public const string Manual_Setting = "Manual_Setting";
	// 隐私开关
	public const string Privacy_Switch = "privacy-switch";
	// 特殊功能开关
	public const string Function_Switch = "function-switch";
	//方案
	public const string ClientSolution = "ClientSolution";
    //OutAppController
    public const string OutAppController = "outAppController";
	//PlayerPrefs_User_Login_Status
	public const string PlayerPrefs_User_Login_Status = "PlayerPrefs_User_Login_Status";
}
