using FenteDex;

/// <summary>
/// The "niuer run" activity; it keeps no state of its own.
/// </summary>
public class NiuerRunManager : Singleton<NiuerRunManager>
{
    public void Init()
    {
    }

    public void Clear()
    {
    }
}
