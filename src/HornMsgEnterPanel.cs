/*
 * Edits and sends a horn message. Buttons close the window, open the expression picker or send.
 * While the panel is active, three client events append an expression key, a phrase looked up by
 * key, or a face string to the input. Sending filters faces through ChatManager and sends the text
 * with the slot of the current inventory location, then closes the window and clears the input.
 */
using UnityEngine;
using INVENTORY;
using FenteDex;

public class HornMsgEnterPanel : GameUIPanelBase
{
    UIInput mInputLabel;
    /// <summary>
    /// Faces inserted since the input was last cleared, compared against ChatFaceMax.
    /// </summary>
    int mFaceCount = 0;

    private void Awake()
    {
        ExUIButton tempButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b_close");
        if (tempButton != null)
        {
            tempButton.OnButtonClick = OnCloseBtnClick;
        }
        tempButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b2");
        if (tempButton != null)
        {
            tempButton.OnButtonClick = OnSendBtnClick;
        }
        tempButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor/Window/lv1/b1");
        if (tempButton != null)
        {
            tempButton.OnButtonClick = OnExpressionBtnClick;
        }
        mInputLabel = ObjectCommon.GetChildComponent<UIInput>(gameObject, "Anchor/Window/lv1/Input/ss1");

        // These handlers are removed in OnRemove with the same method groups, so unregistering
        // matches registering.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUIEXPRESSION, OnInsertExpression);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEGetFaceIcon, OnFaceChanged);
    }

    public override void OnClose()
    {
        mFaceCount = 0;
        if (mInputLabel != null)
        {
            mInputLabel.value = string.Empty;
        }
    }

    public override void OnShow(object showParam = null)
    {
        if (mInputLabel != null)
        {
            mInputLabel.value = string.Empty;
        }
    }

    public override void OnRemove()
    {
        mInputLabel = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIEXPRESSION, OnInsertExpression);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIPHRASECHANGE, OnInsertPhrase);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEGetFaceIcon, OnFaceChanged);
    }

    private void OnCloseBtnClick()
    {
        GameUIManager.instance.ShowWindow("PHE_HornEnter", false,null, null);
    }

    void ResetInput()
    {
        mFaceCount = 0;
        if (mInputLabel != null)
        {
            mInputLabel.value = string.Empty;
        }
    }

    void OnSendBtnClick()
    {
        // Empty input or a missing item location aborts the send but still clears the input and
        // the face count.
        if (mInputLabel == null || string.IsNullOrEmpty(mInputLabel.value))
        {
            ResetInput();
            return;
        }
        string strContent = mInputLabel.value;
        if (string.IsNullOrEmpty(strContent))
        {
            ResetInput();
            return;
        }
        // The slot comes from the location the tooltip manager currently holds; without one there
        // is nothing to send with.
        TInvLocation pos = FenteDex.Singleton<UIToolTipManagerEx>.Instance.GetCurInvLoc();
        if (pos == null)
        {
            ResetInput();
            return;
        }
        strContent = FenteDex.Singleton<ChatManager>.GetInstance().FilterFace(strContent);
        // The slot is narrowed to ushort, and faces are filtered first, so the sent text can
        // differ from what was typed.
        T3MsgHandle.MsgItem.SendUseHorn((ushort)pos.Slot, strContent);
        GameUIManager.instance.ShowWindow("PHE_HornEnter", false,null, null);
        ResetInput();
    }

    private void OnExpressionBtnClick()
    {
        GameUIManager.instance.ShowWindow("PEx_Expression",true, null, null);
    }

    private void OnInsertExpression(ClientEvent eve)
    {
        // Events are ignored while the panel is hidden, so picks made elsewhere do not reach this
        // input.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (eve == null)
        {
            return;
        }
        if (mInputLabel.text == null)
        {
            return;
        }
        string key = string.Empty;
        eve.GetParameterString(ref key, 0);

        mInputLabel.value += key;
    }

    private void OnInsertPhrase(ClientEvent eve)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (eve == null)
        {
            return;
        }
        if (mInputLabel == null)
        {
            return;
        }
        string key = string.Empty;
        eve.GetParameterString(ref key, 0);
        // The event carries a key, and the phrase text looked up for it is what gets appended.
        key = ExpressionManager.Instance.GetPhraseBykey(key);
        mInputLabel.value += key;
    }

    private void OnFaceChanged(ClientEvent eve)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (eve == null)
        {
            return;
        }
        if (mInputLabel == null)
        {
            return;
        }
        string str = string.Empty;
        eve.GetParameterString(ref str, 0);
        // The limit is checked before appending. For example, with ChatFaceMax at 5, the sixth
        // face shows FACE_TOOMUCH and is not added.
        if (mFaceCount >= xyjClient.Setting.ChatFaceMax)
        {
            FenteDex.RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FACE_TOOMUCH");
            return;
        }
        ++mFaceCount;
        mInputLabel.value += str;
    }
}
