/// <summary>
/// Vitalize states of a soul ball, on the same values as TItemSoulState: root is an empty ball,
/// calming one being filled, reset-after-full a full one.
/// </summary>
public enum TVitState
{
    enVitRoot = TItemSoulState.Empty,
    enVitCalming = TItemSoulState.Normal,
    enVitResetAfterFull = TItemSoulState.Full,
}
