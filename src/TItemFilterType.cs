/// <summary>
/// Item filters of PlayerInvManager: bit i selects the filter at index i of its handler table.
/// </summary>
public enum TItemFilterType
{
    enEmpty = 0,
    enClass = 1 << 0,
    enType = 1 << 1,
    enSheetID = 1 << 2,
    enSheetName = 1 << 3,
    enRole = 1 << 4,
    enLvMin = 1 << 5,
    enBind = 1 << 6,
    enEquipment = 1 << 7,
    enEquip = enEquipment,
    enClassList = 1 << 8,
    enTypeList = 1 << 9,
    enSheetNameList = 1 << 11,
    enVitalizeMin = 1 << 13,
    enVitalizeMax = 1 << 14,
    enSellAble = 1 << 15,
}
