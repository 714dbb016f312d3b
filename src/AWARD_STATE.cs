/// <summary>
/// A reward quest's award_state.
/// </summary>
public enum AWARD_STATE
{
    AWARD_STATE_NOT_ENOUGH = 0,
    AWARD_STATE_AVAILABLE = 1,
    AWARD_STATE_AWARDED = 2,
}
