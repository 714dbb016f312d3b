namespace Common
{
    /// <summary>
    /// The property a gem adds (ItemSheet.gemType); GemNum is their number.
    /// </summary>
    public enum TGemType
    {
        PhysicalAttack = 0,
        MagicAttack,
        PhysicalDefence,
        MagicDefence,
        PhysicalDodge,
        MagicDodge,
        PhysicalAccurate,
        MagicAccurate,
        HP,
        MP,
        GemNum,
    }
}
