using System.Collections.Generic;

/// <summary>
/// The resources of the particle effects by name; an effect's prefab is the resource of its name.
/// </summary>
public class ParticleManager : FenteDex.Singleton<ParticleManager>
{
    private Dictionary<string, ParticleResourceData> mData = new Dictionary<string, ParticleResourceData>();

    public static ParticleManager instance
    {
        get { return GetInstance(); }
    }

    public ParticleResourceData GetParticleResourceData(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        ParticleResourceData data;
        if (!mData.TryGetValue(name, out data))
        {
            data = new ParticleResourceData();
            data.mParticlePrefab = name;
            data.mParticleResources = new string[0];
            mData[name] = data;
        }
        return data;
    }
}
