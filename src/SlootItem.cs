/// <summary>
/// Holds one loot entry, a sheet ID and a quantity, both zero by default and after clear.
/// </summary>
public class SlootItem
{
    uint sheetId;
    int quantity;

    public SlootItem()
    {
        this.sheetId = 0;
        this.quantity = 0;
    }
    public SlootItem(uint sheetId, int quantity)
    {
        this.sheetId = sheetId;
        this.quantity = quantity;
    }

    public void clear()
    {
        this.sheetId = 0;
        this.quantity = 0;
    }

    public uint getSheetId()
    {
        return this.sheetId;
    }
    public int getQuantity()
    {
        return this.quantity;
    }
    public void setSheetId(uint newValue)
    {
        this.sheetId = newValue;
    }
    public void setQuantity(int newValue)
    {
        // Adds newValue to the stored quantity, so a stored 3 becomes 5 after setQuantity(2);
        // GambleManager.Serial uses this to merge repeated sheet IDs.
        this.quantity +=  newValue;
    }

}
