namespace Common
{
    /// <summary>
    /// The equipment places that hold gem sockets, the rows of GemSlotManager.
    /// </summary>
    public enum TGemSlotType
    {
        GemSlotWeapon = 0,
        GemSlotHead,
        GemSlotShield,
        GemSlotNecklace,
        GemSlotChest,
        GemSlotArms,
        GemSlotWristL,
        GemSlotWristR,
        GemSlotFingerL,
        GemSlotFingerR,
        GemSlotLegs,
        GemSlotFeet,
        GemSlotNum,
        EGSTEnd = GemSlotNum,
    }
}
