//展示的一个物品：物品表名和数量
public class ShowItemInfo
{
	public string itemName;
	/// <summary>
	/// The amount shown with the item named in itemName.
	/// </summary>
	public int itemNumber;
}
