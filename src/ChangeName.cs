/*
 * Runs a rename panel. Awake resolves the name label and buttons, sets the localized input prompt
 * and registers a handler for the change-name response event. OnRemove unregisters that handler,
 * so the two calls are paired. OnShow reads an item slot number, passed as a one-string list under
 * "PRe_Rename", and then removes the arguments. Cancel and close both hide the panel, and a
 * response whose first integer parameter is 1 shows a message and hides the panel.
 */
using UnityEngine;

public class ChangeName : GameUIPanelBase
{
    public ChangeName()
    { }

    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (null == mWindow)
        {
            return;
        }

        mNameText = ObjectCommon.GetChildUILabel(mWindow, "AccountInput/l1");
        if (mNameText != null)
        {
            mNameText.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("input_new_name");
        }

        mBtnOK = ObjectCommon.GetChildExUIButton(mWindow, "b1");
        if (null != mBtnOK)
        {
            mBtnOK.OnButtonClick = OnBtnOKClicked;
        }
        mBtnCancel = ObjectCommon.GetChildExUIButton(mWindow, "b2");
        if (null != mBtnCancel)
        {
            mBtnCancel.OnButtonClick = OnBtnCloseClicked;
        }
        mBtnClose = ObjectCommon.GetChildExUIButton(mWindow, "b3");
        if (null != mBtnClose)
        {
            mBtnClose.OnButtonClick = OnBtnCloseClicked;
        }

        // Registration happens only when the window child exists, because of the early return
        // above; OnRemove removes the handler without checking that.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEChangeNameResponse, OnChangeNameResponse);
    }

    public override void OnShow(object showParam = null)
    {
        GetOpenArg();
    }
    void GetOpenArg()
    {
        System.Collections.Generic.List<string> openArg = GameUIManager.instance.GetShowArgs("PRe_Rename") as System.Collections.Generic.List<string>;
        // A list of any other length is ignored and left in place. A failed conversion logs the
        // message, keeps the previous mItemSlot (0 at first) and still removes the arguments.
        if (openArg != null && openArg.Count == 1)
        {
            try 
            {
                mItemSlot = System.Convert.ToInt32(openArg[0]);
            } 
            catch (System.Exception exception) 
            { 
                Common.DebugLog.LogException(exception.Message); 
            }
            GameUIManager.instance.RemoveShowArgs("PRe_Rename");
        }
    }
    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mNameText = null;
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEChangeNameResponse, OnChangeNameResponse);
    }

    void OnBtnCloseClicked()
    {
        GameUIManager.instance.ShowWindow("PRe_Rename", false);
    }

    void OnBtnOKClicked()
    {
        if (mNameText.text == null || mNameText.text == string.Empty)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("GOLDEN_BAG_NOITEM");
            return;
        }

    }
    void OnChangeNameResponse(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        // state starts at 0, so only a parameter value of exactly 1 shows the message and closes
        // the panel; every other value leaves the panel open.
        int state = 0;
        eve.GetParameterInt32(ref state, 0);
        if (state == 1)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("GOLDEN_BAG_NOITEM");
            GameUIManager.instance.ShowWindow("PRe_Rename", false);
        }
    }

    private GameObject mWindow;
    private UILabel mNameText;
    private ExUIButton mBtnOK;
    private ExUIButton mBtnCancel;
    private ExUIButton mBtnClose;
    private int mItemSlot;
}
