/// <summary>
/// A reward mission's award_state: 0 not reached yet, 2 taken.
/// </summary>
public enum MissionAwardState
{
    Can_Not_Get = 0,
    Have_Get = 2,
}
