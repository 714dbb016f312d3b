/*
 * Animation cross fade choice: Default is zero and True is one.
 */
namespace Common
{
    public enum EAnimCrossFadeType
    {
        Default = 0,
        True,
    }
}
