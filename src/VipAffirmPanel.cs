/*
 * Shows the VIP confirmation dialog from values held by AffrimManager: WarningWords as the title,
 * mDesc1 and mDesc2 as the lower and higher descriptions, and mIcon as the sprite of both icons.
 * Awake finds the widgets and binds b2 to OK and b3 to cancel. Each button runs the manager's
 * callback, if one is set, and then hides the PVA_VIPAffirm window.
 */
using UnityEngine;
using FenteDex;

class VipAffirmPanel : GameUIPanelBase
{
    ExUIRichLabel mlblTitle = null;
    ExUIRichLabel mlblLowDesc = null;
    ExUIRichLabel mlblHighDesc = null;
    
    SimpleIcon mLowSprite = null;
    SimpleIcon mHighSprite = null;

    void Awake()
    {
        GameObject go = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);

        GameObject mButton2 = ObjectCommon.GetChild(go, "b2", false);
        if (mButton2 != null)
        {
            ExUIButton ui = mButton2.GetComponent<ExUIButton>();
            if (ui != null)
            {
                // The OK handler is added with +=, while the cancel handler below replaces
                // whatever b3 had.
                ui.OnButtonClick += OnButtonOkClicked;
            }
        }

        GameObject mButton3 = ObjectCommon.GetChild(go, "b3", false);
        if (mButton3 != null)
        {
            ExUIButton ui = mButton3.GetComponent<ExUIButton>();
            if (ui != null)
            {
                ui.OnButtonClick = OnCancelClicked;
            }
        }
        
        mlblLowDesc = ObjectCommon.GetChildRichLabel(go, "rl2");
        mlblHighDesc = ObjectCommon.GetChildRichLabel(go, "rl3");
        mlblTitle = ObjectCommon.GetChildRichLabel(go, "rl1");

        mLowSprite = ObjectCommon.AddChildSimpleIcon(go, "ss4");
        // Each SimpleIcon is given the sliced sprite from the same ss4 or ss5 child it was added
        // to.
        mLowSprite.mSprite = ObjectCommon.GetChildUISlicedSprite(go, "ss4");
        mHighSprite = ObjectCommon.AddChildSimpleIcon(go, "ss5");
        mHighSprite.mSprite = ObjectCommon.GetChildUISlicedSprite(go, "ss5");
    }
    
    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
        // If any widget is missing, nothing is written, so the panel is never partly filled.
        if(mlblTitle == null)
        {
            return;
        }

        if (null == mLowSprite)
        {
            return;
        }

        if (null == mHighSprite)
        {
            return;
        }

        if (null == mlblLowDesc)
        {
            return;
        }
        
        if (null == mlblHighDesc)
        {
            return;
        }

        // Both icons use the item_13 atlas with the same sprite name, which SetVIPExpInfo sets.
        mLowSprite.SetIcon("item_13", AffrimManager.GetInstance().mIcon);
        mHighSprite.SetIcon("item_13", AffrimManager.GetInstance().mIcon);
        mlblTitle.text = AffrimManager.GetInstance().WarningWords;
        
        if (mlblLowDesc != null)
            mlblLowDesc.text = AffrimManager.GetInstance().mDesc1;
        
        if (mlblHighDesc != null)
            mlblHighDesc.text = AffrimManager.GetInstance().mDesc2;
    }
    
    /// <summary>
    /// The callbacks are read at click time and are not cleared here, so they stay set in the
    /// manager after the window closes.
    /// </summary>
    void OnButtonOkClicked()
    {
        if (AffrimManager.GetInstance().OnAffirmed != null)
        {
            AffrimManager.GetInstance().OnAffirmed();
        }

        GameUIManager.instance.ShowWindow("PVA_VIPAffirm", false);
    }

    void OnCancelClicked()
    {
        if (AffrimManager.GetInstance().OnCanceled != null)
        {
            AffrimManager.GetInstance().OnCanceled();
        }

        GameUIManager.instance.ShowWindow("PVA_VIPAffirm", false);
    }
    
    public override void OnRemove()
    {
        mlblTitle = null;
        mlblLowDesc = null;
        mlblHighDesc = null;
        // The sprite references are cleared before the icons themselves are dropped.
        mLowSprite.mSprite = null;
        mLowSprite = null;
        mHighSprite.mSprite = null;
        mHighSprite = null;
    }
}
