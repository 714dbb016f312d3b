/*
 * Role classes one to four after unknown at zero; NB_ROLES is five.
 */
namespace Common
{
    public enum ERole
    {
        unknown = 0,
        WuSheng,
        XianYi,
        WuLing,
        FeiYu,
        NB_ROLES,
    }
}
