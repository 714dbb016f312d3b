/*
 * Body part kinds; only the count entry, zero, is defined.
 */
namespace BODY
{
    public enum TBodyPart
    {
        NbBodyParts = 0,
    }
}
