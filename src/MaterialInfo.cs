/// <summary>
/// One material of a combine recipe: Count of the item sheet named Material.
/// </summary>
public class MaterialInfo
{
    public string Material;
    public int Count;
}
