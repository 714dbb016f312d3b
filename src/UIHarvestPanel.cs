/*
 * Fills a progress bar over a collect duration. OnShow reads the first argument stored under
 * "PCL_Collect" as the total time and removes the stored arguments. It then zeroes the bar and the
 * elapsed time. Update adds each frame's time and sets the bar to elapsed divided by total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;

internal class UIHarvestPanel : GameUIPanelBase
{
    private float mDeltaTime = 0;
    private int mTotalTime = 0;
    private ExUIProgressBar mProgressBar;
    public UIHarvestPanel()
    {
        
    }

    void Awake()
    {
        GameObject winObj = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        if (null == winObj)
        {
            Debug.LogError("can't find win obj in UIHarvestPanel");
            return;
        }

        mProgressBar = ObjectCommon.GetChildComponent<ExUIProgressBar>(winObj, "pb1");
    }

    public override void OnShow(System.Object showParam = null)
    {
        mTotalTime = 0;
        List<string> args = GameUIManager.instance.GetShowArgs("PCL_Collect") as List<string>;
        if (args != null && args.Count != 0)
        {
            try
            {
                // Example: for "5", after 2.5 seconds the bar reads 0.5; text that is not a number
                // is logged and leaves the total at 0.
                mTotalTime = Convert.ToInt32(args[0]);
            }
            catch(Exception ex)
            {
                DebugLog.LogException(ex.Message);
            }
             
            GameUIManager.instance.RemoveShowArgs("PCL_Collect");
        }
        if (mProgressBar != null)
        {
            mProgressBar.sliderValue = 0;
        }
        

        mDeltaTime = 0;
    }

    void Update()
    {
        mDeltaTime += Time.deltaTime;

        if (mProgressBar != null)
        {
            float progress = 1.0f;
            // A total of 0 shows a full bar and avoids dividing by zero. The ratio is not clamped,
            // so it passes 1 after the total has elapsed.
            if (mTotalTime != 0)
            {
                progress = mDeltaTime / mTotalTime; 
            }
            mProgressBar.sliderValue = progress;
        }
    }
    
	
	public override void OnRemove ()
	{
	}
	
	public override void OnClose ()
	{
		
	}
}
