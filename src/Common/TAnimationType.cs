/*
 * Animation kinds: ACTION is zero and MOVE is one.
 */
namespace Common
{
    public enum TAnimationType
    {
        ACTION = 0,
        MOVE,
    }
}
