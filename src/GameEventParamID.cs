/// <summary>
/// Parameter positions of reply events: the message comes first.
/// </summary>
public enum GameEventParamID
{
    enGERetParam_MessageData = 0,
}
