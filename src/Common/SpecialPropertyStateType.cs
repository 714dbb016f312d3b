/*
 * Continues after NB_ElementAndControl at 16: Magic is 17 and NB_SpecialProperty is 18.
 */
namespace Common
{
    public enum SpecialPropertyStateType
    {
        NB_ElementAndControl = 16,
        Magic,
        NB_SpecialProperty,
    }
}
