using FenteDex;

/// <summary>
/// CharacterSpawnManager under the name the scene change uses.
/// </summary>
public class CharacterSpawnManagerEx : Singleton<CharacterSpawnManagerEx>
{
    public void Clear(int faction)
    {
        Singleton<CharacterSpawnManager>.GetInstance().ClearAll(faction);
    }
}
