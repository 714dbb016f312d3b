/*
 * Shows a small dialog that lets a leader change a member's title through two checkboxes, one on a
 * leader/deputy row and one on a plain-member row. Awake caches both rows, their original
 * positions and their controls. OnShow reads GroupManager flags to pick the leader row's caption,
 * or to hide that row and slide the member row up into its place. On confirm, the checked box and
 * GroupManager's flags decide whether MsgGroup.SetTitle is sent with 0, 1 or 2, and the 0 case is
 * sent only after a confirmation prompt.
 */
using Common;
using UnityEngine;
using FenteDex;
using T3MsgHandle;
using T3StringManager;

internal class GroupPostsPanel : GameUIPanelBase
{
    private ExUIButton mQuitButton;
    private ExUIButton mConfirmButton;
    private ExUIButton mCancelButton;
    private ExUICheckbox mGroupMemberCheck;
    private ExUICheckbox mDeputyLeaderCheck;

    private GameObject mLeaderGo;
    private GameObject mMemberGo;

    private UILabel mLeadLbl;
    private UILabel mMebLbl;

    /// <summary>
    /// Local positions of the two rows as laid out in the prefab; OnShow moves the member row into
    /// the leader slot and later puts it back from these.
    /// </summary>
    Vector3 mLeaderPostion;
    Vector3 mMemberPostion;

    void Awake()
    {
        var window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        mLeaderGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv2/it1", false);
        mMemberGo = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv2/it2", false);

        // Returning here skips the position caching and all wiring, so with no window the
        // positions stay zero vectors and every control field stays null.
        if (window == null)
            return;
        if (mLeaderGo != null)
            mLeaderPostion = mLeaderGo.transform.localPosition;
        if (mMemberGo != null)
            mMemberPostion = mMemberGo.transform.localPosition;		
        mQuitButton = ObjectCommon.GetChildExUIButton(window, "lv1/b2");
        if (mQuitButton != null)
            mQuitButton.OnButtonClick = OnQuitButtonClicked;

        mConfirmButton = ObjectCommon.GetChildExUIButton(window, "lv1/b1");
        if (mConfirmButton != null)
            mConfirmButton.OnButtonClick = OnConfirmButtonClicked;

        mCancelButton = ObjectCommon.GetChildExUIButton(window, "lv1/b3");
        if (mCancelButton != null)
            mCancelButton.OnButtonClick = OnCancelButtonClicked;

        // The deputy box starts checked and the member box unchecked, so a confirm without any
        // click acts on the leader/deputy option.
        mDeputyLeaderCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "lv2/it1/fuxuankuang");
        if (mDeputyLeaderCheck != null)
        {
            mDeputyLeaderCheck.isChecked = true;
            mDeputyLeaderCheck.onClickEvent = OnShowDeputyLeaderClicked;
        }

        mGroupMemberCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "lv2/it2/fuxuankuang");
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.isChecked = false;
            mGroupMemberCheck.onClickEvent = OnMemberClicked;
        }
		if(mLeaderGo != null)
			mLeadLbl = ObjectCommon.GetChildUILabel(mLeaderGo,"$l3");
		if(mMemberGo != null)
			mMebLbl = ObjectCommon.GetChildUILabel(mMemberGo,"$l3");
    }


	public override void OnShow(object showParam = null)
	{
       if(mMebLbl != null)
           mMebLbl.text = StringManagerParser.instance().GetStaticStringVal("IUMember");

        // In member-only mode the leader row is hidden and unchecked, and the member row takes the
        // leader row's cached position so no gap is left. The else branch restores both rows,
        // because the same panel instance can be shown again in the other mode.
        if (Singleton<GroupManager>.GetInstance().justShowMember)
        {
            if (mGroupMemberCheck != null)
                mMemberGo.transform.localPosition = mLeaderPostion;
            if (mDeputyLeaderCheck != null)
            {
                mDeputyLeaderCheck.isChecked = false;
                mLeaderGo.SetActive(false);
            }
        }
        else
        {
            // isShowLeader picks the caption key for the first row: "IULeader" when set,
            // "IUAssiant" otherwise; the same flag also picks the confirm path below.
            if (Singleton<GroupManager>.GetInstance().isShowLeader)
            {
                if(mLeadLbl != null)
                    mLeadLbl.text = StringManagerParser.instance().GetStaticStringVal("IULeader");
            }
            else
            {
                if (mLeadLbl != null)
                    mLeadLbl.text = StringManagerParser.instance().GetStaticStringVal("IUAssiant");
            }
            if (mDeputyLeaderCheck != null)
                mLeaderGo.SetActive(true);

            if (mGroupMemberCheck != null)
                mMemberGo.transform.localPosition = mMemberPostion;
        }
	}

    /// <summary>
    /// Clicking one checkbox clears the other, so the two behave as a choice between the
    /// leader/deputy option and the member option.
    /// </summary>
    void OnShowDeputyLeaderClicked()
    {
        if (mGroupMemberCheck != null)
        {
            mGroupMemberCheck.isChecked = false;
        }
    }

    void OnMemberClicked()
    {
        if (mDeputyLeaderCheck != null)
        {
            mDeputyLeaderCheck.isChecked = false;
        }
    }

    void OnCancelButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGP_GroupPosts", false);
    }

    void OnConfirmButtonClicked()
    {
        // The deputy and member boxes are checked separately, and the window closes right after.
        // With isShowLeader set, only a prompt is opened here and SureToHandToOther sends the
        // request if it is accepted. A title id of 0 from GetItitle sends nothing.
        if (mDeputyLeaderCheck.isChecked)
        {
            if (Singleton<GroupManager>.GetInstance().GetItitle() != 0)
            {
                if (Singleton<GroupManager>.GetInstance().isShowLeader)
                {
                    Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("hand_to_other"), SureToHandToOther, null);
                }
                else
                    MsgGroup.SetTitle(Singleton<GroupManager>.GetInstance().GetItitle(), 1u);
            }
        }
        if (mGroupMemberCheck.isChecked)
        {
            if (Singleton<GroupManager>.GetInstance().GetItitle() != 0)
                MsgGroup.SetTitle(Singleton<GroupManager>.GetInstance().GetItitle(), 2u);
        }

        GameUIManager.instance.ShowWindow("PGP_GroupPosts", false);

    }

    /// <summary>
    /// Called by the confirmation prompt from OnConfirmButtonClicked; it reads GetItitle again at
    /// that moment rather than using a stored value.
    /// </summary>
    void SureToHandToOther()
    {
        MsgGroup.SetTitle(Singleton<GroupManager>.GetInstance().GetItitle(), 0u);
    }

    void OnQuitButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGP_GroupPosts", false);
    }

    /// <summary>
    /// Releases the button and checkbox references; the cached row objects and labels are not
    /// cleared here.
    /// </summary>
    public override void OnRemove()
    {
        mQuitButton = null;
        mConfirmButton = null;
        mCancelButton = null;
        mGroupMemberCheck = null;
        mDeputyLeaderCheck = null;
    }

    public override void OnClose()
    {
    }
}
