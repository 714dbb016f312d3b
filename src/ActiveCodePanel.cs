/*
 * Lets the player type a code and submit it: Awake finds the submit button and the input field,
 * and OnActiveClick checks the typed length and passes the text to ActivationCodeManager, which
 * sends the request. OnShow and OnClose both blank the input label, so each opening starts empty.
 * OnRemove drops both references.
 */
using UnityEngine;
using Common;
using FenteDex;

class ActiveCodePanel : GameUIPanelBase
{
    ExUIButton mActiveBtn;
    UIInput mKeyCode;

    public ActiveCodePanel()
    {

    }
	// Use this for initialization
    void Awake()
    {
        mActiveBtn = ObjectCommon.GetChildExUIButton(this.gameObject, "b_make");
        if (mActiveBtn != null)
        {
            mActiveBtn.OnButtonClick = OnActiveClick;
        }
        mKeyCode = ObjectCommon.GetChildComponent<UIInput>(this.gameObject,"Nameinput/ss1");
    }

    public override void OnShow(object showParam = null)
    {
        if (null != mKeyCode && null != mKeyCode.label)
        {
            mKeyCode.label.text = string.Empty;
        }
    }

    void OnActiveClick()
    {
        if (null != mKeyCode)
        {
            if (mKeyCode.label == null)
            {
                return;
            }
            int len = mKeyCode.label.text.Length;
            // The length check applies only when both configured lengths are positive, and then
            // the text must match one of them; with lengths 10 and 16, a 12-character entry shows
            // "ACERRORLEN" and stops. If either length is zero or less, any length goes through.
            if (xyjClient.Setting.ActivationCode.ActivationCodeLength1 > 0 &&
                xyjClient.Setting.ActivationCode.ActivationCodeLength2 > 0 &&
                len != xyjClient.Setting.ActivationCode.ActivationCodeLength1 &&
                len != xyjClient.Setting.ActivationCode.ActivationCodeLength2)
            {
                FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("ACERRORLEN");
                return;
            }
            // The code is stored with InitInfo first, because sendRequire is called right after
            // it.
            FenteDex.Singleton<ActivationCodeManager>.GetInstance().InitInfo(mKeyCode.text);
            FenteDex.Singleton<ActivationCodeManager>.GetInstance().sendRequire();
        }
    }

    public override void OnClose()
    {
        if (null != mKeyCode && null != mKeyCode.label)
        {
            mKeyCode.label.text = string.Empty;
        }
    }

    public override void OnClear()
    {
        base.OnClear();
    }

    public override void OnRemove()
    {
        mActiveBtn = null;
        mKeyCode = null;
    }
}
