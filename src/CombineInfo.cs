using System.Collections.Generic;

/// <summary>
/// A combine recipe: the designer item that starts it, the Target it makes, the materials, the
/// money Cost and, for equipment, the Legacyitem whose properties the target inherits.
/// </summary>
public class CombineInfo
{
    public string Designer;
    public string Target;
    public string Legacyitem;
    public int Cost;
    public List<MaterialInfo> MaterialInfoList;
}
