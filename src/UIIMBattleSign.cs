using System;

/// <summary>
/// The group war sign-up window (PGW_GroupWar), where a guild bids capital for a battle.
/// </summary>
class UIIMBattleSign : GameUIPanelBase
{
    // IMBATTLE:GET_BATTLE code of a bid
    const byte BID = 0;

    static UIIMBattleSign mInstance = null;

    void Awake()
    {
        mInstance = this;
    }

    public static UIIMBattleSign GetInstance()
    {
        return mInstance;
    }

    /// <summary>
    /// Bids value capital for the battle keyed key.
    /// </summary>
    public void OnBiddingOk(string key, int value)
    {
        T3MsgHandle.MsgGroup.IMBattleGet(BID, Convert.ToUInt32(key), (uint)value);
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mInstance = null;
    }
}
