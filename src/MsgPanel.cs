/*
 * Displays a short bulletin message for two seconds in the PBB_BulletinBoard window.
 * MsgPanelManager stores the type and text, then either opens the window, whose OnShow reads them,
 * or raises GEUIShowMsgText for the already visible panel. Plain strings show at once. Any other
 * type is parsed as a numeric id, queued, and resolved through the dynamic string manager in
 * Update.
 */
using UnityEngine;
using Common;

public class MsgPanel : GameUIPanelBase
{
    /// <summary>
    /// Seconds left before Update hides the window; each shown message resets it to 2.
    /// </summary>
    float ActiveTime;
    ExUIRichLabel MsgLabel;
    UISlicedSprite mUISprite;
    System.Collections.Generic.List<uint> mMsgIdList = new System.Collections.Generic.List<uint>();
    string mMsgIdStr = string.Empty;

    private void Awake()
    {
        GameObject temp = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        MsgLabel = ObjectCommon.GetChild(temp, "rl1", false).GetComponent<ExUIRichLabel>();
        mUISprite = ObjectCommon.GetChildUISlicedSprite(temp, "ss1");
        MsgLabel.text = string.Empty;
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIShowMsgText, SetMsgText);
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        SetMsgText(null);
    }

    public override void OnRemove()
    {
        mMsgIdList.Clear();
        mMsgIdList = null;
        MsgLabel = null;
        mUISprite = null;
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUIShowMsgText, SetMsgText);
    }

    void Update()
    {

        // Once the time runs out, the window is asked to hide every frame until a new message
        // resets the timer.
        if (ActiveTime > 0)
        {
            ActiveTime -= Time.deltaTime;
        }
        else
        {
			GameUIManager.instance.ShowWindow("PBB_BulletinBoard", false, null, null);
        }

        if (mMsgIdList.Count >= 1)
        {
            if (mMsgIdList[0] != 0)
            {
                // Only the head id is tried each frame. If its string is not yet available it
                // stays queued and is retried, holding back the ids behind it.
                bool success = T3StringManager.StringManagerClient.instance().getDynString(mMsgIdList[0], ref mMsgIdStr);
                if (success)
                {
                    mMsgIdList.Remove(mMsgIdList[0]);
                    if (MsgLabel != null)
                    {
                        MsgLabel.text = mMsgIdStr;
                    }
                    if (mUISprite != null)
                    {
                        mUISprite.width = MsgLabel.GetShowWidth() + 64;
                    }
                    ActiveTime = 2.0f;
                }
            }
            else
            {
                // A zero id is discarded without showing anything.
                mMsgIdList.RemoveAt(0);
            }
        }
    }

    public void SetMsgText(ClientEvent cEvent)
    {
        if (FenteDex.Singleton<MsgPanelManager>.GetInstance().msgType == Common.TMsgType.MsgString)
        {
            if (MsgLabel != null)
            {
                MsgLabel.text = FenteDex.Singleton<MsgPanelManager>.GetInstance().msgText;
            }
            if (mUISprite != null)
            {
                mUISprite.width = MsgLabel.GetShowWidth() + 64;
            }
            ActiveTime = 2.0f;
        }
        else
        {
            uint id = 0;
            // Text that does not parse as an unsigned id is ignored, and the timer is left
            // unchanged.
            if (uint.TryParse(FenteDex.Singleton<MsgPanelManager>.GetInstance().msgText, out id))
            {
                mMsgIdList.Add(id);
                // The timer resets when the id is queued, before it resolves, so the window stays
                // open while it waits.
                ActiveTime = 2.0f;
            }
        }
    }
}

public class MsgPanelManager : FenteDex.Singleton<MsgPanelManager>
{
    public Common.TMsgType msgType;
    public string msgText;

    public void ShowMsgPanel(Common.TMsgType type, string text)
    {
        msgType = type;
        msgText = text;

        if (!GameUIManager.instance.IsPanelVisible("PBB_BulletinBoard"))
        {
			GameUIManager.instance.ShowWindow("PBB_BulletinBoard", true, null, null);
        }
        else
        {
            FenteDex.ClientEventManager eventManager =
                FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance();
            eventManager.AddEvent(GameEventID.GEUIShowMsgText);
        }
    }

}
