/*
 * Kill-ranking panel that shows the local player's row and up to five ranked rows. Each row is
 * wrapped in a KillRankItem bound to its labels. Awake wires the toggle button, builds the items
 * and subscribes FlushData to GECQKillRank; OnRemove clears the five rows and unsubscribes.
 * FlushData reads the list from CangQiongPKManager: element 0 fills the player_self row and
 * elements 1 to 5 fill the ranked rows. The toggle button slides the list between two positions
 * with one TweenPosition and swaps the hide and show icons.
 */
using UnityEngine;
using FenteDex;
using Common;

public class UICQKillRank : GameUIPanelBase
{
    private ExUIButton clickBtn;
    private UISlicedSprite mHide;
    private UISlicedSprite mShow;
    /// <summary>
    /// Starts true to match the list starting at the tween's "to" position, with the ss1 sprite
    /// hidden.
    /// </summary>
    private bool IsShow = true;
    private GameObject[] mRankObj = null;
    private KillRankItem[] mKillRankItems = null;
    private KillRankItem mRankItem = null;
    private TweenPosition mWinTweenPosition;
    private Vector3 mPositionLeft = Vector3.zero;
    private Vector3 mPositionRight = Vector3.zero;

    void Awake()
    {
        GameObject win = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        clickBtn = ObjectCommon.GetChildExUIButton(win, "b1");
        if (clickBtn != null)
        {
            clickBtn.OnButtonClick = OnClick;
        }

        mHide = ObjectCommon.GetChildUISlicedSprite(win, "b1/ss1");
        if (mHide != null)
        {
            mHide.gameObject.SetActive(false);
        }
        mShow = ObjectCommon.GetChildUISlicedSprite(win, "b1/ss2");


        mRankObj = new GameObject[5];
        mKillRankItems = new KillRankItem[5];
        // Rows are the children lv0/player1 to player5. An item is created even when its child is
        // missing; Init then leaves every label null, and the other item methods skip null labels.
        for (int i = 0; i < 5; i++)
        {
            mRankObj[i] = ObjectCommon.GetChild(win, "lv0/player" + (i + 1).ToString(), false);
            mKillRankItems[i] = new KillRankItem();
            mKillRankItems[i].Init(mRankObj[i]);
        }

        GameObject obj = ObjectCommon.GetChild(win, "lv0/player_self", false);
        if (obj != null)
        {
            mRankItem = new KillRankItem();
            mRankItem.Init(obj);
        }

        mWinTweenPosition = ObjectCommon.GetChildComponent<TweenPosition>(win, "lv0");
        if (mWinTweenPosition != null)
        {
            // Disabled so the tween does not play on load; only ShowWindows turns it on.
            mWinTweenPosition.enabled = false;
            // The tween's "to" is taken as the left (shown) position and "from" as the right
            // (hidden) one; the panel starts at "to".
            mPositionLeft = mWinTweenPosition.to;
            mPositionRight = mWinTweenPosition.from;

            mWinTweenPosition.gameObject.transform.localPosition = mWinTweenPosition.to;
        }

        // This subscription must be removed in OnRemove with the same method, or events would
        // still reach a removed panel.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GECQKillRank,
            FlushData);
    }

    public override void OnRemove()
    {
        clickBtn = null;
        mHide = null;
        mShow = null;
        IsShow = false;
        if (mRankObj != null)
        {
            for (int i = 0; i < mRankObj.Length; ++i)
            {
                mRankObj[i] = null;
            }
            mRankObj = null;
        }

        if (mKillRankItems != null)
        {
            for (int i = 0; i < mKillRankItems.Length; ++i)
            {
                // Clear also drops the label references, so these items cannot display data again.
                mKillRankItems[i].Clear();
                mKillRankItems[i] = null;
            }
            mKillRankItems = null;
        }

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GECQKillRank,
                     FlushData);
    }

    public override void OnShow(object showParam = null)
    {
        
    }

    public override void OnClose()
    {
        
    }

    private void OnClick()
    {
        // ShowWindows receives the new state before IsShow flips. With IsShow true, the call is
        // ShowWindows(false), which slides the list from left to right and shows ss1.
        ShowWindows(!IsShow);
        IsShow = !IsShow;
    }

    private void ShowWindows(bool fang)
    {
        if (fang)
        {
            mWinTweenPosition.from = mPositionRight;
            mWinTweenPosition.to = mPositionLeft;
            // Reset runs after the new from/to pair is set so the tween plays that pair from its
            // start each time it is enabled.
            mWinTweenPosition.Reset();
            mWinTweenPosition.enabled = true;
            mHide.gameObject.SetActive(false);
            mShow.gameObject.SetActive(true);
        }
        else
        {
            mWinTweenPosition.from = mPositionLeft;
            mWinTweenPosition.to = mPositionRight;
            mWinTweenPosition.Reset();
            mWinTweenPosition.enabled = true;
            mHide.gameObject.SetActive(true);
            mShow.gameObject.SetActive(false);
        }
    }

    private void FlushData(ClientEvent eve)
    {
        // A null list leaves every row as it was.
        var mKillRankInfos = Singleton<CangQiongPKManager>.GetInstance().GetKillRanks();
        if (mKillRankInfos == null) 
        {
            return;
        }
        if (mKillRankInfos.Count > 0 && mKillRankInfos[0] != null && mRankItem != null)
        {
            mRankItem.SetRankInfo(mKillRankInfos[0]);
        }

        for (int i = 0; i < 5; i++)
        {
            // Row i shows element i+1. A list of 3 entries fills rows 0 and 1, and rows 2 to 4 are
            // blanked.
            if (mKillRankItems[i] != null && (i+1) < mKillRankInfos.Count && mKillRankInfos[i+1] != null)
            {
                mKillRankItems[i].SetRankInfo(mKillRankInfos[i+1]);
            }
            else
            {
                if (mKillRankItems[i] != null)
                {
                    // Release blanks the texts but keeps the label references, so the row can be
                    // filled again on the next event.
                    mKillRankItems[i].Release();
                }
            }
        }
    }
}

/// <summary>
/// One ranking row. Its labels are l1 (rank), rl1 (name), rl2 (kills), rl3 (deaths) and rl5
/// (reward), and each is emptied when bound in Init.
/// </summary>
public class KillRankItem
{
    private GameObject mObj;
    private UILabel mRank;
    private ExUIRichLabel mName;
    private ExUIRichLabel mKill;
    private ExUIRichLabel mDeath;
    private ExUIRichLabel mReward;
    private KillRankInfo mKillRankInfo;

    private StringBuilderEx str = new StringBuilderEx(32);

    public void Init(GameObject obj)
    {
        if (obj == null) 
        {
            return;
        }
        mObj = obj;
        mRank = ObjectCommon.GetChildUILabel(mObj, "l1");
        if (null != mRank) 
        {
            mRank.text = string.Empty;
        }
        mName = ObjectCommon.GetChildRichLabel(mObj, "rl1");
        if (null != mName) 
        {
            mName.text = string.Empty;
        }
        mKill = ObjectCommon.GetChildRichLabel(mObj, "rl2");
        if (null != mKill) 
        {
            mKill.text = string.Empty;
        }
        mDeath = ObjectCommon.GetChildRichLabel(mObj, "rl3");
        if (null != mDeath) 
        {
            mDeath.text = string.Empty;
        }
        mReward = ObjectCommon.GetChildRichLabel(mObj, "rl5");
        if (null != mReward) 
        {
            mReward.text = string.Empty;
        }
    }

    public void SetRankInfo(KillRankInfo killRankInfo)
    {
        // A null entry keeps the row's previous texts.
        if (killRankInfo == null) 
        {
            return;
        }
        mKillRankInfo = killRankInfo;
        if (mRank != null) 
        {
            // mRank counts from zero, so 0 is shown as "1".
            mRank.text = (mKillRankInfo.mRank + 1).ToString();
        }
        if (mName != null) 
        {
            mName.text = mKillRankInfo.mName;
        }
        if (mKill != null) 
        {
            mKill.text = mKillRankInfo.mKillNumber.ToString();
        }
        if (mDeath != null) 
        {
            mDeath.text = mKillRankInfo.mDeathNumber.ToString();
        }
        if (mReward != null) 
        {
            // Builds an experience icon followed by the amount, then an honor icon followed by its
            // amount; exp 200 and honor 15 give "<exp icon>x200 <honor icon>x15".
            mReward.text = string.Format("{0}x{1} {2}x{3}",
                "<I=1,30,30>#item_1:EXP_01_s</I>",
                mKillRankInfo.mExp.ToString(),
                "<I=1,30,30>#item_1:rongyu</I>",
                mKillRankInfo.mHonor.ToString());
        }
    }

    /// <summary>
    /// Empties the texts and forgets every reference, unlike Release, which keeps the labels for
    /// reuse.
    /// </summary>
    public void Clear()
    {
        if (mRank != null)
        {
            mRank.text = string.Empty;
            mRank = null;
        }

        if (mName != null)
        {
            mName.text = string.Empty;
            mName = null;
        }

        if (mKill != null)
        {
            mKill.text = string.Empty;
            mKill = null;
        }

        if (mDeath != null)
        {
            mDeath.text = string.Empty;
            mDeath = null;
        }

        if (mReward != null)
        {
            mReward.text = string.Empty;
            mReward = null;
        }

        mObj = null;
        mKillRankInfo = null;
        str.Length = 0;
    }
    public void Release()
    {
        if (mRank != null)
        {
            mRank.text = string.Empty;
        }

        if (mName != null)
        {
            mName.text = string.Empty;
        }

        if (mKill != null)
        {
            mKill.text = string.Empty;
        }

        if (mDeath != null)
        {
            mDeath.text = string.Empty;
        }

        if (mReward != null)
        {
            mReward.text = string.Empty;
        }
    }
}
