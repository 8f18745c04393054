namespace CatGame
{
    /// <summary>
    /// What sent a UPCrtyName notification, as its "UPCrtyClick" value. MapPanel rebuilds the
    /// shown city on SceneryPanel (0); DataService.RecordScenic sends 1 for a newly reached city.
    /// </summary>
    public enum EventBtn
    {
        SceneryPanel = 0,//点击城市按钮
    }
}
