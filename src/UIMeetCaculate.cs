/*
 * Shows the rewards from a Meet dungeon and lets the player leave it. OnShow copies the
 * experience, money and ZhenQi gained from GroupMeetManager into three labels once per showing, so
 * the values are not refreshed while the panel stays open. The leave button sends the
 * leave-dungeon message only if a dungeon is playing and its type is Meet. It then always calls
 * ShowWindow for "PGC_GroupCalculate" with false. OnRemove detaches the click handler and drops
 * the widget references.
 */
using FenteDex;
using UnityEngine;
using T3MsgHandle;

public class UIMeetCaculate : GameUIPanelBase
{
    private ExUIButton mLeaveBtn;
    private ExUIRichLabel mExp;
    private ExUIRichLabel mMoney;
    private ExUIRichLabel mZhenqi;

    void Awake()
    {
        // Paths here are relative to the panel root, unlike panels that search from a Window
        // child.
        mLeaveBtn = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/b1");
        if (mLeaveBtn != null)
        {
            mLeaveBtn.OnButtonClick = OnLeaveDungeonClick;
        }
        else
        {
            Check("Anchor/Window/b1");
        }
        //Exp
        mExp = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/p1/rl1");
        if (mExp != null)
        {
            mExp.text = string.Empty;
        }
        else
        {
            Check("Anchor/Window/p1/rl1");
        }
        //Money
        mMoney = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/p2/rl1");
        if (mMoney != null)
        {
            mMoney.text = string.Empty;
        }
        else
        {
            Check("Anchor/Window/p2/rl1");
        }
        //ZhenQi
        mZhenqi = ObjectCommon.GetChildRichLabel(gameObject, "Anchor/Window/p3/rl1");
        if (mZhenqi != null)
        {
            mZhenqi.text = string.Empty;
        }
        else
        {
            Check("Anchor/Window/p3/rl1");
        }
    }

    void Check(string str)
    {
        
    }

    void OnLeaveDungeonClick()
    {
        var dungeonMgr = Singleton<DungeonManager>.GetInstance();
        bool bPlaying = dungeonMgr.DungeonPlaying();
        // Both conditions must hold, so pressing the button outside a running Meet dungeon sends
        // nothing but still reaches the ShowWindow call below.
        if (bPlaying && Singleton<DungeonManager>.GetInstance().GetDunType() == Common.TDungeonType.Meet)
        {
            MsgDungeon.SendLeaveDungeon();
        }

        GameUIManager.instance.ShowWindow("PGC_GroupCalculate", false, null);
    }

    public override void OnShow(System.Object showParam = null)
    {
        if (mExp != null)
        {
            mExp.text = Singleton<GroupMeetManager>.GetInstance().ExpGained.ToString();
        }
        if (mMoney != null)
        {
            mMoney.text = Singleton<GroupMeetManager>.GetInstance().MoneyGained.ToString();
        }
        if (mZhenqi != null)
        {
            mZhenqi.text = Singleton<GroupMeetManager>.GetInstance().ZhengQIGained.ToString();
        }
    }

    public override void OnClose()
    {
        
    }

    public override void OnRemove()
    {
        if (mLeaveBtn != null)
        {
            // The handler is cleared before the reference is dropped, so the button no longer
            // calls into this panel.
            mLeaveBtn.OnButtonClick = null;
            mLeaveBtn = null;
        }
        if (mExp != null)
        {
            mExp = null;
        }
        if (mMoney != null)
        {
            mMoney = null;
        }
        if (mZhenqi != null)
        {
            mZhenqi = null;
        }
    }
}
