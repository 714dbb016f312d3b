using FenteDex;

/// <summary>
/// The dungeon teammates' information. Nothing in the client fills it; it is only emptied when
/// the user goes back to login.
/// </summary>
public class DungeonTeammateInfoManager : Singleton<DungeonTeammateInfoManager>
{
    public void clear()
    {
    }
}
