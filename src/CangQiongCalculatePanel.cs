/*
 * Fills the end-of-battle result panel with kill ranks and wires its leave button. Awake binds the
 * button, ten rank rows and two special rows. OnShow reads the reward ranks from the PK manager:
 * entry 0 goes to the self row, entry 1 goes to the second special row along with a title icon,
 * and entries from 2 onward go to the ten rows. Leaving hides this panel and a related one, then
 * leaves the dungeon.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;
using T3MsgHandle;
 
public class CangQiongCalculatePanel : GameUIPanelBase
{
    #region Monobehaviour

    private ExUIButton mEnterBtn = null;

    private GameObject[] mRankObj = null;
    private KillRankItem[] mKillRankItems = null;
    private KillRankItem mRankItem = null;
    private KillRankItem mGhostLikeRankItem = null;
    private SimpleIcon mGhostLikeIcon = null;

    private void Awake()
    {
        GameObject obj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        mEnterBtn = ObjectCommon.GetChildExUIButton(obj, "lv1/b_enter");
        if (mEnterBtn != null)
        {
            mEnterBtn.OnButtonClick = LeaveWB;
        }

        // Each of the ten rows gets an item initialised on child player1 to player10, and
        // ShowCalculateData assumes exactly ten.
        mRankObj = new GameObject[10];
        mKillRankItems = new KillRankItem[10];
        for (int i = 0; i < 10; ++i)
        {
            mRankObj[i] = ObjectCommon.GetChild(obj, "lv2/player" + (i + 1));
            mKillRankItems[i] = new KillRankItem();
            mKillRankItems[i].Init(mRankObj[i]);
        }

        GameObject childObj = ObjectCommon.GetChild(obj, "lv2/player_self");
        if (childObj != null)
        {
            mRankItem = new KillRankItem();
            mRankItem.Init(childObj);
        }

        childObj = ObjectCommon.GetChild(obj, "lv2/player_die");
        if (childObj != null)
        {
            mGhostLikeRankItem = new KillRankItem();
            mGhostLikeRankItem.Init(childObj);
            mGhostLikeIcon = ObjectCommon.AddChildSimpleIcon(childObj, "ss1");
        }
    }
    #endregion

    #region 公有函数

    //界面关闭
    public override void OnClose()
    {
    }

    //界面移除
    public override void OnRemove()
    {
        mEnterBtn = null;
        mRankItem.Clear();
        mRankItem = null;
        mGhostLikeRankItem.Clear();
        mGhostLikeRankItem = null;
        mGhostLikeIcon = null;

        // Each row item is cleared before its reference is dropped.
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
                mKillRankItems[i].Clear();
                mKillRankItems[i] = null;
            }
            mKillRankItems = null;
        }

    }

    public override void OnShow(object showParam = null)
    {
        //1.显示相关数据
        ShowCalculateData();
    }
    #endregion

    #region 内部函数

    /// <summary>
    /// 只显示前10个每个战场的玩家，包括并列工作
    /// </summary>
    private void ShowCalculateData()
    {
        // The list is read by position: 0 for the self row, 1 for the row with the title icon, and
        // 2 to 11 for the ten rank rows.
        List<KillRankInfo> rankList = FenteDex.Singleton<CangQiongPKManager>.GetInstance().GetRewardRanks();
        if (rankList == null)
        {
            return;
        }

        if (rankList.Count >= 1 && rankList[0] != null && mRankItem != null)
        {
            mRankItem.SetRankInfo(rankList[0]);
        }
        if (rankList.Count >= 2 && rankList[1] != null && mGhostLikeRankItem != null)
        {
            mGhostLikeRankItem.SetRankInfo(rankList[1]);
            if (mGhostLikeIcon != null)
            {
                mGhostLikeIcon.SetIcon("title_1", "sichaogui");
                mGhostLikeIcon.gameObject.SetActive(true);
            }
        }
        
        // Row i shows rankList[i + 2], and rows past the end of the list are released instead.
        // With 5 entries, rows 0 to 2 show entries 2 to 4 and rows 3 to 9 are released.
        for (int i = 0; i < 10; ++i)
        {
            if (mKillRankItems[i] != null && i + 2 < rankList.Count && rankList[i + 2] != null)
            {
                mKillRankItems[i].SetRankInfo(rankList[i + 2]);
            }
            else if (mKillRankItems[i] != null)
            {
                mKillRankItems[i].Release();
            }
        }
    }

    /// <summary>
    /// 离开地图
    /// </summary>
    private void LeaveWB()
    {
        // Both panels are hidden before the dungeon is left.
        GameUIManager.instance.ShowWindow("PLZ_LuanWuZhan", false);
        GameUIManager.instance.ShowWindow("PCC_CangQiongCalculate", false);
        FenteDex.Singleton<FenteDex.DungeonManager>.GetInstance().LeaveDungeon();
    }

    #endregion
}
