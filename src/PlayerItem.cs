/*
 * Shows one row of a PvP leaderboard. Init binds the row's child widgets under a given GameObject
 * and blanks the labels. FlushItem fills the labels from a TLeaderboardNode and remembers that
 * node. The click handler wired in Init then uses the remembered node to raise a menu event for
 * that character. A widget that is not found stays null and is skipped on every refresh.
 */
using System;
using Common;
using FenteDex;
using T3StringManager;
using UnityEngine;

/// <summary>
/// 峡谷争奇PVP界面显示玩家item
/// </summary>
class PlayerItem
{
    /// <summary>
    /// Each widget is found by child path in Init and may be null when that child is missing, so
    /// every write to it is guarded by a null check.
    /// </summary>
    private GameObject mParentObject;
    private ExUIRichLabel mRankLabel;
    private UILabel mLevelLabel;
    private UILabel mHornourPointLabel;
    private ExUIRichLabel mNameLabel;
    private SimpleIcon mHeadInfoSprite;// 头像

    ///当前显示的玩家信息
    private TLeaderboardNode mCurrentCharInfo;

    public PlayerItem()
    {
    }

    /// <summary>
    /// Drops all references, including the remembered node, so a later click on the row returns at
    /// once from showCharMenu.
    /// </summary>
    public void Release()
    {
        mParentObject = null;
        mRankLabel = null;
        mLevelLabel = null;
        mHornourPointLabel = null;
        mNameLabel = null;
        mHeadInfoSprite = null;
        mCurrentCharInfo = null;
    }

    public void Init(GameObject obj)
    {
        this.mParentObject = obj;
        // With no parent every widget stays null, and FlushItem then only records the node.
        if (this.mParentObject == null)
        {
            return;
        }

        this.mRankLabel = ObjectCommon.GetChildRichLabel(mParentObject, "rl1");
        this.mLevelLabel = ObjectCommon.GetChildUILabel(mParentObject, "l_lv");
        this.mHornourPointLabel = ObjectCommon.GetChildUILabel(mParentObject, "l_pk");
        this.mNameLabel = ObjectCommon.GetChildRichLabel(mParentObject, "l_name");
        this.mHeadInfoSprite = ObjectCommon.AddChildSimpleIcon(this.mParentObject, "head");
        // The click target is the child ss2, not the row root, and clicks before the first
        // FlushItem do nothing because no node is stored yet.
        GameObject ss2Obj = ObjectCommon.GetChild(mParentObject, "ss2");
        if (ss2Obj != null)
        {
            UIEventListener listener = UIEventListener.Get(ss2Obj);
            if (listener != null)
            {
                listener.onClick = showCharMenu;
            }
        }
        // Labels start empty so a row that never receives data shows blank rather than whatever
        // text the widget already held.
        if (this.mRankLabel != null)
        {
            this.mRankLabel.text = string.Empty;
        }
        if (this.mLevelLabel != null)
        {
            this.mLevelLabel.text = string.Empty;
        }
        if (this.mHornourPointLabel != null)
        {
            this.mHornourPointLabel.text = string.Empty;
        }
        if (this.mNameLabel != null)
        {
            this.mNameLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// 刷新玩家item
    /// </summary>
    public void FlushItem(TLeaderboardNode rankNode,int index)
    {
        // A null node leaves both the labels and the remembered node unchanged, so the row keeps
        // showing its previous player.
        if (rankNode == null)
        {
            return;
        }

        this.mCurrentCharInfo = rankNode;

        if (this.mNameLabel != null)
        {
            // The rich-label tag carries the constant 29, the character id and the name, while the
            // name after the tag is the visible text.
            this.mNameLabel.text = string.Format("<E={0}, {1}, {2}>{3}</E>", Convert.ToString(29), rankNode._CharEid, rankNode._CharName, rankNode._CharName);
        }

        if (this.mLevelLabel != null)
        {
            this.mLevelLabel.text = "Lv." + rankNode._Level;
        }

        if (this.mRankLabel != null)
        {
            // index is the rank supplied by the caller and is put into the localized rank_rank
            // pattern; if formatting throws, for example on a null or malformed pattern, the bare
            // number is shown instead, so rank 12 shows as 12.
            try
            {
                this.mRankLabel.text = string.Format(StringManagerParser.instance().GetStaticStringVal("rank_rank"), index);
            }
            catch (Exception)
            {
                this.mRankLabel.text = index.ToString();
            }
        }

        if (this.mHornourPointLabel != null)
        {
            this.mHornourPointLabel.text = rankNode._RankValue.ToString();
        }
        if (this.mHeadInfoSprite != null)
        {
            flushIconBySexAndRoleType(ref mHeadInfoSprite, (ERole)rankNode._CharRole, (ESex)rankNode._Sex);
        }      
    }

    /// <summary>
    /// 显示职业图标
    /// </summary>
    private void flushIconBySexAndRoleType(ref SimpleIcon mIncon, ERole roleType, ESex sex)
    {
        // Picks the head icon from role and sex; a role or sex not matched below leaves the icon
        // as it was, so a row reused for such a player keeps the previous player's head.
        if (roleType == ERole.WuSheng)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BR_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GR_01_s");
            }
        }
        if (roleType == ERole.XianYi)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BX_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GX_01_s");
            }
        }
        if (roleType == ERole.WuLing)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "BY_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GY_01_s");
            }
        }
        if (roleType == ERole.FeiYu)
        {
            if (sex == ESex.Male)
            {
                mIncon.SetIcon("head_7", "GF_01_s");
            }
            else if (sex == ESex.Female)
            {
                mIncon.SetIcon("head_7", "GF_01_s");
            }
        }
    }

    private void showCharMenu(GameObject go)
    {
        // Needs a node stored by FlushItem; until one exists, clicks are ignored.
        if (this.mCurrentCharInfo == null)
        {
            return;
        }

        // The event gets the menu-panel ID and two parameters in this order: the character id
        // converted to a string, then the name. If the manager returns no event, nothing is sent.
        ClientEvent showMenuEvent = RealSingleton<ClientEventManager>.Instance.AddEvent(GameEventID.GEUIShowMenuPanel);
        if (showMenuEvent == null)
        {
            return;
        }
        showMenuEvent.SetID(GameEventID.GEUIShowMenuPanel);
        showMenuEvent.AddParameter(Convert.ToString(this.mCurrentCharInfo._CharEid));
        showMenuEvent.AddParameter(this.mCurrentCharInfo._CharName);
    }

}
