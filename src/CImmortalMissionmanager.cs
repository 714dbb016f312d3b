using FenteDex;

/// <summary>
/// The immortal mission's progress: the cycle and the mission in it.
/// </summary>
public class CImmortalMissionmanager : Singleton<CImmortalMissionmanager>
{
    public uint mMissionCycle;
    public uint mMissionIndex;
}
