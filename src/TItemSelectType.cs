/// <summary>
/// What an item selection is for; PlayerInvManager.GetFormulaFilterParam turns it into a filter.
/// </summary>
public enum TItemSelectType
{
    Vitalize,
    Enchant,
    Evaluate,
    Equip,
    SingleEnchant,
    Legacy,
    Disintegrate,
    DisGreen,
    DisBlue,
    Pet,
    EnchaseGem,
    ComposeGem,
    TransformGem,
    BagGem,
    BagMaterial,
    DesignerList,
    ItemDesigner,
    Fashion,
    FashTransMain,
    FashTransVice,
    UnBindedItems,
    EnchantStone,
    SellAble,
    PetSkillBook,
    Flower,
    PkPotion,
}
