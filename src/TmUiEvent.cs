/// <summary>
/// A click or other event of an own widget, with nothing to pass.
/// </summary>
public delegate void TmUiEvent();
