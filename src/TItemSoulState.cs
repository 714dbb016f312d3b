/// <summary>
/// State of an item soul ball (PBMsgVitBall.state).
/// </summary>
public enum TItemSoulState
{
    UnKnown = 0,
    Invalid,
    NoCanVitalize,
    Empty,
    Normal,
    Full,
}
