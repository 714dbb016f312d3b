/*
 * Declares an empty BodyPart class in the BODY namespace, with no members.
 */
namespace BODY
{
    public class BodyPart
    {
    }
}
