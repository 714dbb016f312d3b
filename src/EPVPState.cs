/// <summary>
/// The arena state of PvPManager: free, queued for a match, asked to confirm a match, confirmed.
/// </summary>
public enum EPVPState
{
    EFree,
    EMatching,
    EConfirming,
    EConfirmed,
}
