/*
 * Reads the rank type from the window's show arguments, subscribes to two rank events and requests
 * that rank list. The rows are drawn only when one of those events arrives for the same type, not
 * when the request is sent. OnClose removes both subscriptions, and the close button hides the
 * window through the window manager.
 */
using System.Collections.Generic;
using Common;

/// <summary>
/// The rank lists window (PCh_charts): the list of the rank type given as its first show argument
/// (level when none), its rows from RankManager and the player's own rank.
/// </summary>
class UIRankPanel : TempPanelBase
{
    private ExUIListViewTest mList;
    private UILabel mMyRank;
    private RankManager.TRankType mType;

    void Awake()
    {
        mList = ObjectCommon.GetChildExUIListViewTest(this.gameObject, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        mMyRank = ObjectCommon.GetChildUILabel(this.gameObject, "l1");
        ExUIButton close = ObjectCommon.GetChildExUIButton(this.gameObject, "b_close");
        if (close != null)
        {
            close.OnButtonClick = () => GameUIManager.instance.ShowWindow("PCh_charts", false);
        }
    }

    public override void OnShow(object showParam = null)
    {
        List<string> args = GameUIManager.instance.GetShowArgs("PCh_charts") as List<string>;
        byte type = 0;
        if (args != null && args.Count != 0)
        {
            // A missing, empty or unreadable first argument, or one above 255, leaves the type at
            // 0. For example, "3" gives type 3.
            byte.TryParse(args[0], out type);
        }
        mType = (RankManager.TRankType)type;
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIRankChanged, OnRankChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIPersonalRank, OnRankChanged);
        // Only sends the request; the view stays as it was until a matching event arrives.
        FenteDex.Singleton<RankManager>.GetInstance().RequireRankList(mType);
    }

    void OnRankChanged(ClientEvent eve)
    {
        byte type = 0;
        // Both events carry the rank type as their first byte, so each rebuild is limited to the
        // list this window shows.
        eve.GetParameterByte(ref type, 0);
        if (type != (byte)mType || mList == null)
        {
            return;
        }
        RankManager ranks = FenteDex.Singleton<RankManager>.GetInstance();
        mList.Clear();
        // The type byte indexes mRankLists directly, and a null list leaves the view empty after
        // it has been cleared.
        List<TLeaderboardNode> nodes = ranks.mRankLists[type];
        for (int i = 0; nodes != null && i < nodes.Count; ++i)
        {
            // Row i is given its zero-based position together with the node.
            mList.AddElmToList<RresItem>().UpdateWithRankInfo((uint)i, nodes[i], mType, false);
        }
        if (mMyRank != null)
        {
            // A rank of 0 shows the not-achieved text. Any other rank is written into the
            // rank_rank format string.
            uint rank = ranks.getMyRank(mType);
            mMyRank.text = rank == 0 ? T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_not_achieve")
                : string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("rank_rank"), rank);
        }
    }

    public override void OnClose()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIRankChanged, OnRankChanged);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIPersonalRank, OnRankChanged);
    }

    public override void OnRemove()
    {
        mList = null;
        mMyRank = null;
    }
}
