namespace Common
{
    /// <summary>
    /// What a VItemManager spend is for. Activity purchases take 37 plus the activity id, and the
    /// vitalize of soul ball i takes tc_vitalize_begin plus i.
    /// </summary>
    public enum TConsumeFunction
    {
        None = 0,
        Respawn,
        EnergyValue,
        GemCompose,
        GemTransform,
        Enchant,
        Evaluate,
        FashionAdvance,
        CallPet1,
        CallPet2,
        CreateImmortal,
        ClearXiuxianCd,
        AskForTeammatesCost,
        PetEnchant,
        PetTrain,
        PetUpgrate,
        PlayPet,
        tc_vitalize_begin = 100,
    }
}
