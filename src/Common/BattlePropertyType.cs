/*
 * Battle property ids 0 to 3 for attack bounds; UnKnow is 15.
 */
namespace Common
{
    public enum BattlePropertyType
    {
        PhyMin = 0,
        PhyMax,
        MagMin,
        MagMax,
        UnKnow = 15,
    }
}
