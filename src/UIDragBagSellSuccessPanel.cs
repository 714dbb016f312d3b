/*
 * Shows text entries from UIDragBagSellSuccessPanelManager one after another in a single rich
 * label, taking one entry on show and another about every 1.5 seconds after that. When the shared
 * list has nothing left, it raises a GEShowWindow event carrying the panel name
 * PCt_Congratulations instead of changing the label. The close button hides that same window
 * directly, and closing clears any entries still queued.
 */
using UnityEngine;
using FenteDex;

public class UIDragBagSellSuccessPanel : GameUIPanelBase {

    GameObject mWindow;

    ExUIRichLabel mLabel;

    float mTotalTime = 0f;

    GameObject jewel;

    void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        GameObject go = ObjectCommon.GetChild(mWindow, "lv0/ss1");
        if (go != null)
        {
            UIEventListener ue = UIEventListener.Get(go);
            ue.onClick = OnClickCloseButton;
        }

        mLabel = ObjectCommon.GetChildRichLabel(mWindow, "lv0/rl1");
    }

    public override void OnClose()
    {
        UIDragBagSellSuccessPanelManager.GetInstance().ClearContent();
    }

    public override void OnRemove()
    {
    }

    public override void OnShow(object showParam = null)
    {
        SetContent();
    }

    void Update()
    {
        mTotalTime += Time.deltaTime;
        if (mTotalTime > 1.5f)
        {
            SetContent();
        }
    }

    void SetContent()
    {
        // Resetting here restarts the 1.5-second wait on every call, whether it came from OnShow
        // or from Update, so each entry stays up for one full interval.
        mTotalTime = 0;

        string content = UIDragBagSellSuccessPanelManager.GetInstance().GetNextContent();
        if (string.IsNullOrEmpty(content))
        {
            ClientEvent ge = ClientEventManager.GetInstance().AddEvent(Common.GameEventID.GEShowWindow);

            if (ge != null)
            {
                ge.AddParameter("PCt_Congratulations");
            }
        }
        else if (mLabel != null)
        {
            mLabel.text = content;
        }
    }

    void OnClickCloseButton(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PCt_Congratulations", false);
    }
}
