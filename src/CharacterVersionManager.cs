/// <summary>
/// Marks the character data of the bundled configs as loaded; cleared on reset.
/// </summary>
public class CharacterVersionManager : FenteDex.Singleton<CharacterVersionManager>
{
    bool mLoaded;

    public void Init()
    {
        mLoaded = false;
    }

    public void Load()
    {
        mLoaded = ResourceConfigManager.instance.mConfigLoaded;
    }

    public void Clear()
    {
        mLoaded = false;
    }
}
