/*
 * Sexes: Male and Female, nbSex counting them as two, then NoSex at three.
 */
namespace Common
{
    public enum ESex
    {
        Male = 0,
        Female,
        nbSex,
        NoSex,
    }
}
