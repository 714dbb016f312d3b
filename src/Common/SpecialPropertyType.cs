/*
 * Four special property kinds from zero, followed by their count, four.
 */
namespace Common
{
    public enum SpecialPropertyType
    {
        Force = 0,
        FendForce,
        Ignore,
        FendControl,
        NB_SpecialPropertyType,
    }
}
