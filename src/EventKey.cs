/// <summary>
/// Event key constants for changes to money, score, level, name, item counts, sound, avatar,
/// function unlocks, awards and large clears. Each value is the same text as its constant name.
/// </summary>
public class EventKey
{
    //有糖果
    public const string UpdateMoney = "UpdateMoney";
    //有分数
    public const string UpdateScore = "UpdateScore";
    //有关卡
    public const string UpdateLevel = "UpdateLevel";
    //有名字
    public const string UpdateName = "UpdateName";
    //有重置
    public const string UpdateRefreshCount = "UpdateRefreshCount";
    //有锤子
    public const string UpdateHammerCount = "UpdateHammerCount";
    //有手套
    public const string UpdateChangeColorCount = "UpdateChangeColorCount";
    //更新音效
    public const string UpdateSound = "UpdateSound";
    //更新头像
    public const string UpdateAvatar = "UpdateAvatar";

    public const string FunctionOpen = "FunctionOpen";

    public const string UpdateAward = "UpdateAward";
    //消除7个以上的消除方块
    public const string ClearBlock = "ClearBlock";
}
