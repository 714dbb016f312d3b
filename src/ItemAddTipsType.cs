//获得物品时的提示方式（配置中的频道名）
public enum ItemAddTipsType
{
	/// <summary>
	/// Declared first without a value, so it is 0 and GetItem is 1.
	/// </summary>
	RewardTips,
	GetItem,
}
