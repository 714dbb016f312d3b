/*
 * Shows a clear-time ranking for one dungeon in three fixed rows. OnShow takes a one-item list of
 * sheet IDs stored as show args under "PCR_CaliculateRecord", looks up the sheet and its rank
 * entries, and fills up to three rows through the nested UIDunRankInfo. Any failed step hides the
 * window instead. OnClose blanks the rows, so a later show with fewer entries does not keep old
 * names.
 */
using ZentaRix;
using System.Collections.Generic;
using FenteDex;
using UnityEngine;

/// <summary>
/// 地下城通关排行榜界面
/// </summary>
public class DungeonRankPanel : GameUIPanelBase
{
    /// <summary>
    /// {0} receives the character ID and {1} the name, used twice: charId 1001 and name Ann give
    /// "&lt;E=29, 1001, Ann&gt;Ann&lt;/E&gt;".
    /// </summary>
    public static string styDunRankName = "<E=29, {0}, {1}>{1}</E>";

    private ExUIButton mBtnClose;
    UIDunRankInfo[] mDunRankInfo;

    void Awake()
    {
        GameObject winOb = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (winOb == null)
        {
            return;
        }
        // Rows map to children p1, p2 and p3. Each row object is created even when its child is
        // missing, so later loops need no null check on the elements.
        mDunRankInfo = new UIDunRankInfo[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject goRank = ObjectCommon.GetChild(winOb, string.Format("p{0}", i + 1));
            mDunRankInfo[i] = new UIDunRankInfo();
            mDunRankInfo[i].Init(goRank);
        }
        //关闭按钮
        mBtnClose = ObjectCommon.GetChildExUIButton(winOb, "lv0/b1");
        if (mBtnClose != null)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }
    }

    void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PCR_CaliculateRecord", false, null, null);
    }

    public override void OnClose()
    {
        for (int i = 0; mDunRankInfo != null && i < mDunRankInfo.Length; i++)
        {
            mDunRankInfo[i].Clear();
        }
    }

    public override void OnRemove()
    {
    }

    public override void OnShow(object showParam = null)
    {
        // Guards against Awake having returned early without the window root.
        if (mDunRankInfo == null || mDunRankInfo.Length != 3)
        {
            GameUIManager.instance.ShowWindow("PCR_CaliculateRecord", false, null, null);
            return;
        }
        List<string> dunArgsSheetId = GameUIManager.instance.GetShowArgs("PCR_CaliculateRecord") as List<string>;
        // The args are removed right away, so each set is used for one show only.
        GameUIManager.instance.RemoveShowArgs("PCR_CaliculateRecord");

        if (dunArgsSheetId == null || dunArgsSheetId.Count != 1)
        {
            GameUIManager.instance.ShowWindow("PCR_CaliculateRecord", false, null, null);
            return;
        }

        var sheet = SheetManager.GetInstance().GetDungeonSheet(dunArgsSheetId[0]);
        if (sheet == null)
        {
            GameUIManager.instance.ShowWindow("PCR_CaliculateRecord", false, null, null);
            return;
        }
        var rankInfos = DungeonRankManager.GetInstance().GetDunRankInfos(sheet);
        if (rankInfos == null)
        {
            GameUIManager.instance.ShowWindow("PCR_CaliculateRecord", false, null, null);
            return;
        }

        // At most three entries are shown; with fewer entries, the remaining rows keep the blank
        // text set by OnClose.
        for (int i = 0; i < rankInfos.Length && i < 3; i++)
        {
            if (mDunRankInfo != null && mDunRankInfo.Length > i)
            {
                mDunRankInfo[i].FlushInfos(rankInfos[i]);
            }
        }
    }


    /// <summary>
    /// Holds one row's labels. Init leaves them null when the row node is missing, and each method
    /// skips null labels.
    /// </summary>
    public class UIDunRankInfo
    {
        public ExUIRichLabel mLabName;
        public ExUIRichLabel mLabRole;
        public ExUIRichLabel mLabTime;

        public UIDunRankInfo()
        {
        }

        public void Init(GameObject goParent)
        {
            if (goParent == null)
            {
                return;
            }

            mLabName = ObjectCommon.GetChildRichLabel(goParent, "rl2");
            mLabRole = ObjectCommon.GetChildRichLabel(goParent, "rl3");
            mLabTime = ObjectCommon.GetChildRichLabel(goParent, "rl4");
        }

        public void FlushInfos(DungeonRankManager.SDunRankInfo info)
        {
            if (mLabName != null)
            {
                // An empty name shows "--", while the time label is still filled in.
                if (string.IsNullOrEmpty(info.charName))
                {
                    mLabName.text = "--";
                }
                else
                {
                    mLabName.text = string.Format(styDunRankName, info.charId, info.charName);
                }
            }
            if (mLabTime != null)
            {
                // The clear time in seconds is turned into display text by CountDownManager.
                mLabTime.text = Singleton<CountDownManager>.GetInstance().GetSecondMinuteStr(info.dunCleanSeconds);
            }
        }

        public void Clear()
        {
            if (mLabName != null)
            {
                mLabName.text = string.Empty;
            }
            if (mLabRole != null)
            {
                mLabRole.text = string.Empty;
            }
            if (mLabTime != null)
            {
                mLabTime.text = string.Empty;
            }
        }
    }
}
