using UnityEngine;
using FenteDex;

/// <summary>
/// The service bulletin (PSB_ServiceBulletins) shown when a login meets a maintenance or a
/// channel ban: its text is fetched from the login tips page of the server list's news address.
/// </summary>
public class UILoginTips : GameUIPanelBase
{
    const int RequestOutTime = 10000;

    UILabel mText;

    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        mText = ObjectCommon.GetChildUILabel(window, "l1");
        GameObject obj = ObjectCommon.GetChild(window, "b1", false);
        if (obj != null)
        {
            obj.AddComponent<UIEventListener>().onClick = OnOKClick;
        }
    }

    public override void OnShow(object showParam = null)
    {
        string url = ServiceManager.GetInstance().GetLoginTipsUrl();
        if (!string.IsNullOrEmpty(url))
        {
            HttpAccessor.GetInstance().StartRequestGet(url, OnTipsResponse, RequestOutTime);
        }
    }

    void OnTipsResponse(string response)
    {
        if (mText != null && response != null && !response.Contains("[error]"))
        {
            mText.text = response;
        }
    }

    void OnOKClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PSB_ServiceBulletins", false);
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        mText = null;
    }
}
