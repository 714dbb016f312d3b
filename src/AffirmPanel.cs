/*
 * Shows a confirmation dialog whose text and OK/cancel callbacks are stored in the AffrimManager
 * singleton. Awake binds the b2 and b3 buttons and the rl1 label once, and OnShow copies the
 * manager's WarningWords into the label. Each button runs the matching manager callback, if one is
 * set, and then asks GameUIManager to hide the PAF_Affirm window.
 */
using UnityEngine;
using FenteDex;

public class AffirmPanel : GameUIPanelBase
{
    ExUIRichLabel mRichLabel = null;
    GameObject mButton2 = null;
    GameObject mButton3 = null;
 	
 	void Awake()
 	{
        GameObject go = ObjectCommon.GetChild(this.gameObject, "Anchor/Window",false);
        
        mButton2 = ObjectCommon.GetChild(go, "b2",false);
        if (mButton2 != null)
        {
            ExUIButton ui = mButton2.GetComponent<ExUIButton>();
            if (ui != null)
            {
                // b2 acts as OK and b3 as cancel; += adds to any handler already on the button
                // rather than replacing it.
                ui.OnButtonClick += OnButtonOkClicked;
            }
        }

        mButton3 = ObjectCommon.GetChild(go, "b3",false);
        if (mButton3 != null)
        {
            ExUIButton ui = mButton3.GetComponent<ExUIButton>();
            if (ui != null)
            {
                ui.OnButtonClick += OnCancelClicked;
            }
        }
 		
 		GameObject goRichLabel = ObjectCommon.GetChild(go, "rl1",false);
 		if(goRichLabel != null)
 		{
            mRichLabel = goRichLabel.GetComponent<ExUIRichLabel>();
 		}
 	}

	public override void OnShow(object showParam = null)
	{
        string Info = AffrimManager.GetInstance().WarningWords;
	    FlushInfo(Info);
    }

    public override void OnRemove()
	{
	    mRichLabel.text = string.Empty;
	}

    public override void OnClose()
    {
        mRichLabel.text = string.Empty;
    }

    void OnButtonOkClicked()
	{
        // The callback is read from the manager at click time, so it is whichever callback the
        // manager stored last.
        if (AffrimManager.GetInstance().OnAffirmed != null)
        {
            AffrimManager.GetInstance().OnAffirmed();
        }

        GameUIManager.instance.ShowWindow("PAF_Affirm", false);
	}

	void OnCancelClicked()
	{
        if (AffrimManager.GetInstance().OnCanceled != null)
        {
            AffrimManager.GetInstance().OnCanceled();
        }


        GameUIManager.instance.ShowWindow("PAF_Affirm", false);
	}

	void FlushInfo(string info)
	{
	    if (mRichLabel == null)
	    {
	        return;
	    }

        mRichLabel.text = info;
	}
}
