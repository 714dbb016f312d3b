/*
 * Collects a real name and an id number for an account being registered and sends them, with the
 * account and password, as a GERegisterIDcard event. OnShow takes the account and password from
 * the window's show arguments. OK raises the event and hides the window, Cancel only hides it, and
 * OnClose empties both input fields.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using Common;

/// <summary>
/// The identity check of a new account (PIC_IDCard), shown with the account and password when
/// the server list asks for it: the real name and id card number typed here go with them to
/// the register request (GERegisterIDcard).
/// </summary>
public class UIRegisterIDcard : GameUIPanelBase
{
    UIInput mRealName;
    UIInput mIdCard;
    string mAccount = string.Empty;
    string mPasswd = string.Empty;

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        mRealName = ObjectCommon.GetChildComponent<UIInput>(window, "NameInput/ss2");
        mIdCard = ObjectCommon.GetChildComponent<UIInput>(window, "IDInput/ss2");
        GameObject obj = ObjectCommon.GetChild(window, "b1", false);
        if (obj != null)
        {
            obj.AddComponent<UIEventListener>().onClick = OnOKClick;
        }
        obj = ObjectCommon.GetChild(window, "b2", false);
        if (obj != null)
        {
            obj.AddComponent<UIEventListener>().onClick = OnCancelClick;
        }
    }

    public override void OnShow(object showParam = null)
    {
        List<string> args = GameUIManager.instance.GetShowArgs("PIC_IDCard") as List<string>;
        // The arguments are used only when there are exactly two, and they are removed once read.
        // A later show without new arguments therefore keeps the previous account and password.
        if (args != null && args.Count == 2)
        {
            mAccount = args[0];
            mPasswd = args[1];
            GameUIManager.instance.RemoveShowArgs("PIC_IDCard");
        }
    }

    void OnOKClick(GameObject go)
    {
        // If either input is missing, the click does nothing and the window stays open.
        if (mRealName == null || mIdCard == null)
        {
            return;
        }
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GERegisterIDcard);
        if (e != null)
        {
            // The four parameters go in the order account, password, real name, id number.
            e.AddParameter(mAccount);
            e.AddParameter(mPasswd);
            e.AddParameter(mRealName.text);
            e.AddParameter(mIdCard.text);
        }
        // The window closes whether or not the event was created.
        GameUIManager.instance.ShowWindow("PIC_IDCard", false);
    }

    void OnCancelClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PIC_IDCard", false);
    }

    public override void OnClose()
    {
        if (mRealName != null)
        {
            mRealName.text = string.Empty;
        }
        if (mIdCard != null)
        {
            mIdCard.text = string.Empty;
        }
    }

    public override void OnRemove()
    {
        mRealName = null;
        mIdCard = null;
    }
}
