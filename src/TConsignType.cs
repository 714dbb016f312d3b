/// <summary>
/// Consignment categories; the name is the search keyword of the category.
/// </summary>
public enum TConsignType
{
    Equipment,
    Material,
    Other,
    Pet,
}
