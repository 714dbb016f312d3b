/// <summary>
/// Equipment quality as ItemSheet.itemClassValue counts it (green is Magic).
/// </summary>
public enum TEquipClass
{
    Magic = 2,
}
