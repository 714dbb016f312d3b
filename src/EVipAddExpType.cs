/// <summary>
/// The experience bonuses of a VIP level; value n is entry n-1 of its ExpAddArray.
/// </summary>
public enum EVipAddExpType
{
    en_BgyxDungeon = 1,
    en_VipDungeon,
}
