/*
 * Body sides; Left, value zero, is the only member.
 */
namespace BODY
{
    public enum TSide
    {
        Left = 0,
    }
}
