using FenteDex;

/// <summary>
/// The NPC shout waiting to be shown: the sheet of the NPC, the text key, and whether the shout
/// window has shown it already.
/// </summary>
public class HelperManager : Singleton<HelperManager>
{
    public uint mSheetid;
    public string mContentId = string.Empty;
    public bool mShoutAlreadySet = true;
}
