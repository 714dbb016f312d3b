/// <summary>
/// Shortcut update kinds: USC_UPDATE is 0, and USC_CLEAR is 1.
/// </summary>
public enum TUpdateShortcut
{
    USC_UPDATE = 0,
    USC_CLEAR,
}
