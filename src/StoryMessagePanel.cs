/*
 * Shows the static mWords text, which has to be set before the panel is shown. The text fades in
 * over the first 0.1 seconds and fades out over the last 0.1 of 3 seconds, and then the
 * PGM_GuideMessage window closes.
 */
using UnityEngine;
using Common;
using FenteDex;

class StoryMessagePanel : GameUIPanelBase
{
    const float mFadeTime = 3f;
    const float mAppearTime = 0.1f;
    const float mDisAppearTime = mFadeTime - 0.1f;
    public static string mWords;

    ExUIRichLabel mLabel;
    float mShowTime;
    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor_down/Window");
        ExUIButton button= ObjectCommon.GetChildExUIButton(window, "b3");
        if(button != null)
        {
            button.OnButtonClick = OnOkClicked;
            button.gameObject.SetActive(false);
        }
        mLabel = ObjectCommon.GetChildRichLabel(window, "rl1");
        if(mLabel != null)
        {
            mLabel.multiLine = true;
        }
    }

    public override void OnClose()
    {
        
    }

    public override void OnRemove()
    {
        mLabel = null;
        mShowTime = 0.0f;
    }

    public override void OnShow(object showParam = null)
    {
        mShowTime = Time.time;
        if (mLabel != null)
        {
            mLabel.text = mWords;
        }
        SetAlpha(0);
    }

    void Update()
    {
        // Nothing changes while the PGM_GuideMessage window is hidden.
        if(!GameUIManager.instance.IsPanelVisible(Common.WindowID.PGM_GuideMessage))
        {
            return;
        }
        if(Time.time - mShowTime > mFadeTime)
        {
            GameUIManager.instance.ShowWindow(Common.WindowID.PGM_GuideMessage, false);
            return;
        }
        float alpha = 1.0f;
        if (Time.time - mShowTime < mAppearTime)
        {        
            alpha = (Time.time - mShowTime) / mAppearTime;
        }
        else if (Time.time - mShowTime > mDisAppearTime)
        {
            // Example: 2.95 seconds after showing, alpha is 1 - (2.95 - 2.9) / 0.1 = 0.5. During
            // the first 0.1 seconds alpha rises linearly in the same way.
            alpha = 1 - (Time.time - mShowTime - mDisAppearTime) / (mFadeTime - mDisAppearTime);
        }
        SetAlpha(alpha);
    }

    void OnOkClicked()
    {
    }
}
