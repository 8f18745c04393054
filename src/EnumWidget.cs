/// <summary>
/// Ids of the widgets that UIManager.RegisterWidget and CreateWidget take.
/// </summary>
public enum EnumWidget
{
}
