/// <summary>
/// PlayerPrefs key names; renaming one loses saved values.
/// </summary>
public static class PlayerConfig
{
    //游戏界面等级   玩家破关进度等级
    public static string Level_Open = "Level_Open";

    //游戏界面等级  开启连续消除大方块的关卡
    public static string Level_Big_Open = " Level_Big_Open";
   
 
    //签到专用字段
    //新的一天 （最新的凌晨12点那天的时间戳一致表示在同一天内）
    public static string DayIndex = "DayIndex";
    //当前连续签到次数
    public static string ConsecutiveCheckinTime = "当前玩家连续签到次数";
}
