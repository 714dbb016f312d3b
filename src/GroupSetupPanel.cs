/*
 * Shows a dialog for the group's PK join condition: it displays the current limit from
 * GroupManager next to an input that starts at "0". On confirm the input is parsed and, when
 * nonzero, sent with MsgGroup.SetJoinInCondition; the window then closes.
 */
using System;
using Common;
using UnityEngine;
using T3MsgHandle;
using FenteDex;

internal class GroupSetupPanel : GameUIPanelBase
{
    private ExUIButton mQuitButton;
    private ExUIButton mConfirmButton;
    private ExUIButton mCancelButton;
    private UILabel mPKLimit;
    UILabel mShowPkLimitLabel;

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (window == null)
            return;

		mQuitButton = ObjectCommon.GetChildExUIButton(window, "lv1/b2");
        if (mQuitButton != null)
            mQuitButton.OnButtonClick = OnQuitButtonClicked;

        mConfirmButton = ObjectCommon.GetChildExUIButton(window, "lv1/b1");
        if (mConfirmButton != null)
            mConfirmButton.OnButtonClick = OnConfirmButtonClicked;

        mCancelButton = ObjectCommon.GetChildExUIButton(window, "lv1/b3");
        if (mCancelButton != null)
            mCancelButton.OnButtonClick = OnCancelButtonClicked;
        
		mPKLimit = ObjectCommon.GetChildUILabel(window, "lv2/Input/l1");
		mShowPkLimitLabel = ObjectCommon.GetChildUILabel(window, "lv1/l1");
    }

    public override void OnShow(object showParam = null)
    {
        if (mPKLimit != null)
        {
            // The input is reset on every show, so leaving it at "0" and confirming sends nothing.
            mPKLimit.text = "0";
        }
        if(mShowPkLimitLabel != null)
            mShowPkLimitLabel.text = Singleton<GroupManager>.GetInstance().GetGroupPkLimit().ToString();

    }

    void OnCancelButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGS_GroupSetup", false);
    }

    void OnConfirmButtonClicked()
    {
        try
        {
            // Any exception from reading or parsing the text, such as non-numeric or out-of-range
            // input, is caught and logged. The window is closed after the try in every case, so an
            // invalid entry only closes the dialog.
            int world = Convert.ToInt32(mPKLimit.text);
            if (world != 0)
            {
                MsgGroup.SetJoinInCondition(world);
            }

        }
        catch (Exception except)
        {
            DebugLog.LogException(except.Message.ToString());
        }
        GameUIManager.instance.ShowWindow("PGS_GroupSetup", false);
    }

    void OnQuitButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PGS_GroupSetup", false);
    }

    public override void OnRemove()
    {
        mQuitButton = null;
        mConfirmButton = null;
        mCancelButton = null;
        mPKLimit = null;
    }

    public override void OnClose()
    {
    }
}
