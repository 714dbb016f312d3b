/*
 * Shortcut parameter kinds numbered from six: HP is six, MP seven and both eight.
 */
namespace Common
{
    public enum TYPE_SPECIAL_SHORTCUT_PARAM
    {
        HP_NUMBER_PARAM = 6,
        MP_NUMBER_PARAM,
        HPMP_NUMBER_PARAM,
    }
}
