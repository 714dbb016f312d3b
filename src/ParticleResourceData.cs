/// <summary>
/// Where a particle effect's prefab is, and the resources it depends on.
/// </summary>
public class ParticleResourceData
{
    public string mParticlePrefab;
    public string[] mParticleResources;
}
