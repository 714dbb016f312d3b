/*
 * Client battle property ids: physical attack is zero and magical attack is one.
 */
namespace Common
{
    public enum TClienBatProperty
    {
        enPhyAtk = 0,
        enMagAtk,
    }
}
