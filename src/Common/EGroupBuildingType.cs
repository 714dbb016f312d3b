/*
 * Group building kinds, numbered implicitly from zero, with LoveTree first.
 */
namespace Common
{
    public enum EGroupBuildingType
    {
        LoveTree,
        Mall,
        SacriAltar,
    }
}
