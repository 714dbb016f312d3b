using Common;

/// <summary>
/// How many additional properties an item may carry: one more a quality step above white, up to
/// GameItemEx.ItemAddPropMax.
/// </summary>
public class AdditionalPropertySheetManager
{
    public int GetCountMaxByItemClass(TItemClass itemClass)
    {
        if (itemClass < TItemClass.White || itemClass >= TItemClass.Max)
        {
            return 0;
        }
        return System.Math.Min((int)itemClass, GameItemEx.ItemAddPropMax);
    }
}
