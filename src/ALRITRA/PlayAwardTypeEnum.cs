namespace ALRITRA
{
    /// <summary>
    /// Award type codes of a daily task's award (GameDailyTaskAward.awardType). Only tasks with
    /// award type 0 are listed (DailyTaskManager), and their amount is shown in yuan.
    /// </summary>
    public static class PlayAwardTypeEnum
    {
        public const int diamond = 0;//金币
        public const int point = 1;//积分
        public const int optionalProps = 2;//道具
    }
}
