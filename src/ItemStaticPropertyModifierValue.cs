using T3StringManager;

/// <summary>
/// One property modifier of an item: which property (its group and index in the group) and by how
/// much, a flat Modifier or a PercentMultifier. On the wire the property id holds the group in its
/// high 32 bits and the index in its low ones; a value that is not fixed is a percentage times 100.
/// </summary>
public class ItemStaticPropertyModifierValue
{
    public class ModifierValue
    {
        public int Modifier;
        public int PercentMultifier;
        public bool HasMultifierValue;
    }

    public CharacterPropertyType characterPropertyType;
    public int TypeIndex;
    public ModifierValue mModifierValue;
    public int mMaxValue;

    public void LoadFromPB(ZentaRix.PBMsgProp prop)
    {
        characterPropertyType = (CharacterPropertyType)(prop.prop_id >> 32);
        TypeIndex = (int)(prop.prop_id & 0xffffffff);
        mModifierValue = new ModifierValue();
        mModifierValue.HasMultifierValue = prop.is_fixed == 0;
        if (mModifierValue.HasMultifierValue)
        {
            mModifierValue.PercentMultifier = prop.value / 100;
        }
        else
        {
            mModifierValue.Modifier = prop.value;
        }
        mMaxValue = prop.max_value;
    }

    /// <summary>
    /// The property's name from the strings, keyed by group and index ("BattleProperty4").
    /// </summary>
    public string TranslateIDToShowName()
    {
        return StringManagerParser.instance().GetStaticStringVal(characterPropertyType.ToString() + TypeIndex);
    }
}
