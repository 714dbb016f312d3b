/*
 * Static character effect kinds from zero: CreateBoy, CreateGirl, then Dialogue.
 */
namespace Common
{
    public enum TCharacterStaticFXType
    {
        CreateBoy = 0,
        CreateGirl,
        Dialogue,
    }
}
