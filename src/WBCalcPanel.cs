/*
 * Displays a WB result: the local player's damage, money and Zhenqi, plus up to six result rows.
 * Awake binds the labels and rows by child path, and OnShow fills them from WorldBossManager. The
 * confirm button closes the PAE_WorldbossCalculate window and then leaves the dungeon.
 */
using UnityEngine;
using Common;

class WBCalcPanel : GameUIPanelBase
{
    ExUIButton mOk;

    ExUIRichLabel mMyDmg;
    ExUIRichLabel mMyZhenqi;
    ExUIRichLabel mMyMoney;

    /// <summary>
    /// Row index i-1 shows the manager's result entry i, for i from 1 to 6.
    /// </summary>
    PlayerNode[] mPlayer = new PlayerNode[6];

    private void Awake()
    {
        mOk = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b_enter");
        if (null != mOk)
        {
            mOk.OnButtonClick = LeaveWB;
        }

        GameObject my = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv2", false);

        mMyDmg = ObjectCommon.GetChildRichLabel(my, "rl3");
        if (null != mMyDmg)
        {
            mMyDmg.text = string.Empty;
        }

        mMyMoney = ObjectCommon.GetChildRichLabel(my, "rl4");
        if (null != mMyMoney)
        {
            mMyMoney.text = string.Empty;
        }

        mMyZhenqi = ObjectCommon.GetChildRichLabel(my, "rl5");
        if (null != mMyZhenqi)
        {
            mMyZhenqi.text = string.Empty;
        }

        // Children "player1" to "player6" feed rows 0 to 5. A PlayerNode is created even when its
        // child is missing; its Init then returns early, its labels stay null, and FlushData skips
        // them.
        for (int i = 1; i < 7; ++i)
        {
            string name = string.Format("player{0}", i);
            GameObject go = ObjectCommon.GetChild(my, name, false);
            mPlayer[i - 1] = new PlayerNode();
            mPlayer[i - 1].Init(go);
        }
    }

    public override void OnClose()
    {

    }

    public override void OnShow(object showParam = null)
    {
        FlushData();
    }

    public override void OnRemove()
    {
        mOk = null;

        mPlayer = null;

        mMyDmg = null;
        mMyZhenqi = null;
        mMyMoney = null;
    }

    void LeaveWB()
    {
        // The window is hidden before the dungeon is left.
        GameUIManager.instance.ShowWindow("PAE_WorldbossCalculate", false);

        FenteDex.DungeonManager.GetInstance().LeaveDungeon();
    }

    void FlushData()
    {
        WBRankInfo myInfo = WorldBossManager.GetInstance().GetMyInfo();
        if (myInfo != null)
        {
            if (null != mMyDmg)
            {
                // The damage text comes from GetDamagePercent, while money and Zhenqi show the raw
                // number followed by a fixed inline rich-text tag.
                mMyDmg.text = WorldBossManager.GetInstance().GetDamagePercent(myInfo.mDamage);
            }

            if (null != mMyMoney)
            {
                mMyMoney.text = string.Format("{0}{1}", myInfo.mMoney, "<I=1,30,30>#item_1:tongqian</I>");
            }

            if (null != mMyZhenqi)
            {
                mMyZhenqi.text = string.Format("{0}{1}", myInfo.mZhenqi, "<I=1,30,30>#item_1:zhenqi_s</I>");
            }
        }

        // A row whose entry is null keeps whatever text it already had.
        for (int i = 1; i < 7; ++i)
        {
            WBRankInfo info = WorldBossManager.GetInstance().getResultInfo(i);
            if (info != null)
            {
                mPlayer[i - 1].FlushData(info);
            }
        }
    }

    /// <summary>
    /// One result row of four rich labels. Init clears the labels, and FlushData fills or blanks
    /// them.
    /// </summary>
    public class PlayerNode
    {
        ExUIRichLabel mNameLbl;
        ExUIRichLabel mDmgLbl;
        ExUIRichLabel mMoneyLbl;
        ExUIRichLabel mZhenqiLbl;

        public PlayerNode()
        {

        }

        public void Init(GameObject go)
        {
            if (null == go)
            {
                return;
            }

            mNameLbl = ObjectCommon.GetChildRichLabel(go, "rl2");
            if (null != mNameLbl)
            {
                mNameLbl.text = string.Empty;
            }

            mDmgLbl = ObjectCommon.GetChildRichLabel(go, "rl3");
            if (null != mDmgLbl)
            {
                mDmgLbl.text = string.Empty;
            }

            mMoneyLbl = ObjectCommon.GetChildRichLabel(go, "rl4");
            if (null != mMoneyLbl)
            {
                mMoneyLbl.text = string.Empty;
            }

            mZhenqiLbl = ObjectCommon.GetChildRichLabel(go, "rl5");
            if (null != mZhenqiLbl)
            {
                mZhenqiLbl.text = string.Empty;
            }
        }

        /// <summary>
        /// A null entry leaves the row unchanged. Zero damage blanks the whole row. Otherwise the
        /// name and damage are shown, and money or Zhenqi is shown only when it is nonzero.
        /// </summary>
        public void FlushData(WBRankInfo info)
        {
            if (info == null)
            {
                return;
            }
            if (info.mDamage == 0)
            {
                if (null != mNameLbl)
                {
                    mNameLbl.text = string.Empty;
                }

                if (null != mDmgLbl)
                {
                    mDmgLbl.text = string.Empty;
                }

                if (null != mMoneyLbl)
                {
                    mMoneyLbl.text = string.Empty;
                }

                if (null != mZhenqiLbl)
                {
                    mZhenqiLbl.text = string.Empty;
                }
            }
            else
            {
                if (null != mNameLbl)
                {
                    mNameLbl.text = info.mName;
                }

                if (null != mDmgLbl)
                {
                    mDmgLbl.text = WorldBossManager.GetInstance().GetDamagePercent(info.mDamage);
                }

                if (null != mMoneyLbl)
                {
                    if (info.mMoney != 0)
                    {
                        mMoneyLbl.text = string.Format("{0}{1}", info.mMoney, "<I=1,30,30>#item_1:tongqian</I>");
                    }
                    else
                    {
                        mMoneyLbl.text = string.Empty;
                    }
                }

                if (null != mZhenqiLbl)
                {
                    if (info.mZhenqi != 0)
                    {
                        mZhenqiLbl.text = string.Format("{0}{1}", info.mZhenqi, "<I=1,30,30>#item_1:zhenqi_s</I>");
                    }
                    else
                    {
                        mZhenqiLbl.text = string.Empty;
                    }
                }
            }
        }
    }
}
