/// <summary>
/// Keeps the loaded shader bundle, which the materials of every model need.
/// </summary>
public class ShaderManager
{
    public AssetEx ShaderAssetex;
}
