/// <summary>
/// 第一个页面的：放入物品
/// </summary>
class  PolishUIPreItemUnit
{
    /// <summary>
    /// The location given to SetPolishPreItemUnit, or null until it is called.
    /// </summary>
    INVENTORY.TInvLocation preSetItem;
    PolishViewType nWhere = PolishViewType.Count;

    public PolishUIPreItemUnit() { }
    /// <summary>
    /// Both fields are overwritten together; omitting the second argument resets the view type to
    /// Count, the unset value.
    /// </summary>
    public void SetPolishPreItemUnit(INVENTORY.TInvLocation invLocation, PolishViewType @where = PolishViewType.Count) {
        this.preSetItem = invLocation;
        this.nWhere = where;
    }

    public INVENTORY.TInvLocation GetTInvLocation()
    {
        return this.preSetItem;
    }

    public PolishViewType GetPolishViewType()
    {
        return this.nWhere;
    }

    
}
