/// <summary>
/// Holds the integer event ids from 100 to 121, each value distinct. Some are const and some are
/// mutable static fields.
/// </summary>
public class FortuneEvent
{
    /// <summary>
    /// Static int ids can be reassigned at runtime and cannot be used as switch case labels, unlike
    /// the const ids below.
    /// </summary>
    public static int SpliceCountChange = 110;//拼试卷个数改变
    public static int MaxUpgrade = 111;//所有的试题都升到了最高级
    public static int AddRecordCount = 112;//增加打开试题记录
    public const int compound = 100;//合成
    public const int placement = 101;//放置
    public const int Upgrade = 102;//升级
    public const int container = 103;//背包
    public const int gridIdChange = 104;//位置排序改变
    public const int buy = 105;//购买试卷
    public const int addNewEntity = 106;//增加新实体
    public const int removeItemBox = 107;//删除试卷
    public const int ShowTips = 108;//显示消息弹窗

    public const int itmeChange = 109;//物品刷新
    public static int ClockNodeUpdate = 113;
    public static int MainPanelUpadte = 114;
    public static int StepGauge = 115;//步数变化
    public static int StartCatWalk = 116;//猫开始移动
    public static int SetCatSpeed = 117;//设置猫的速度
    public static int HeadPortraitsUpdata = 118;
    public static int UserInfoUpdata = 119; 
    public static int UPCrtyName = 120;//nickname改变通知更新面板
    public static int RealUPCrty = 121;
}
