/*
 * Five character characteristics numbered from zero, followed by their count.
 */
namespace Common
{
    public enum CharacteristicsType
    {
        CCons = 0,
        CDex,
        CEne,
        CStr,
        CIntl,
        NB_CharacteristicsType,
    }
}
