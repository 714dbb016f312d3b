/// <summary>
/// Harvest states are numbered from 0: normal, harvesting, then moving.
/// </summary>
public enum THarvestStatus
{
    enNormalStatus = 0,
    enHarvestingStatus,
    enMoveStatus,
}
