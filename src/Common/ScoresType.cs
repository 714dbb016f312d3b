/*
 * HP, MP and AP score slots from zero, with the count three.
 */
namespace Common
{
    public enum ScoresType
    {
        HP = 0,
        MP,
        AP,
        NB_SocresType,
    }
}
