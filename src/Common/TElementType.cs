/*
 * Element type enum; it names no members, so its values come only from casts.
 */
namespace Common
{
    public enum TElementType
    {
    }
}
