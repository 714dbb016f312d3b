using FenteDex;

/// <summary>
/// Resources loaded ahead of need. The client only resets it on return to login; nothing is
/// preloaded through it.
/// </summary>
public class GameResourcePreLoader : Singleton<GameResourcePreLoader>
{
    public void Reset()
    {
    }
}
