/*
 * Character races numbered from zero, Human first and Fyros last.
 */
namespace Common
{
    public enum ERace
    {
        Human = 0,
        Immortal,
        Ogre,
        Fyros,
    }
}
