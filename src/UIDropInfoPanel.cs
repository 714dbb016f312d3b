/*
 * Shows pick-up notices for items. Each GEADDITEM event queues a rich-text line with the item's
 * icon and name. Update moves at most one queued line into a two-slot display every 0.2 s, pushing
 * the older line down. Each slot hides itself 3 s after it was filled, and once no slot is active
 * the PEM_EquipMessage window is closed; a new item reopens it while the panel is inactive.
 */
using Common;
using UnityEngine;
using System.Collections.Generic;

using FenteDex;
using T3Sheets;

/************************************************************************/
/* 采集信息面板
 */
/************************************************************************/
class ExuirichLabelWithLifeTime
{
    /// <summary>
    /// One display slot, which wraps a row object and its rl1 rich label together with the time at
    /// which the row should hide.
    /// </summary>
    public ExUIRichLabel mRichLabel = null;
    /// <summary>
    /// Absolute Time.time deadline, which Update compares against the current time.
    /// </summary>
    public float DeathTime = 0.0f;
    public bool IsActive = false;
    public GameObject mObj = null;
    public ExuirichLabelWithLifeTime(GameObject obj)
    {
        mObj = obj;
        mRichLabel = ObjectCommon.GetChildRichLabel(mObj, "rl1");
    }

    /// <summary>
    /// Does nothing when the object or label is missing, and IsActive then keeps its old value.
    /// </summary>
    public void Reset()
    {
        if (null != mObj && null != mRichLabel)
        {
            mRichLabel.text = string.Empty;
            mObj.SetActive(false);
            IsActive = false;
        }
    }

    /// <summary>
    /// Takes over another slot's text, deadline and visibility, which is how lines shift down the
    /// display.
    /// </summary>
    public void Copy(ExuirichLabelWithLifeTime other)
    {
        DeathTime = other.DeathTime;
        mRichLabel.text = other.mRichLabel.text;
        SetActive(other.IsActive);
    }

    public void SetActive(bool active)
    {
        IsActive = active;
        mObj.SetActive(IsActive);
    }
};
class UIDropInfoPanel : GameUIPanelBase
{
    private const float LifeTime = 3.0f;
    private const byte MaxInfoNB = 2;
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    List<string> mStrInfos = null; 
    ExuirichLabelWithLifeTime[] mShowList = new ExuirichLabelWithLifeTime[MaxInfoNB];
    /// <summary>
    /// Minimum spacing in seconds between two queued lines entering the display.
    /// </summary>
    const float MinDelta = 0.2f;
    float mLastUpdateTime= 0.0f;
 
    /************************************************************************/
    /* UI归属管理函数
    /************************************************************************/
    private void Awake()
    {
        mStrInfos = new List<string>();
        for (byte i = 0; i < MaxInfoNB; ++i )
        { 
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("Anchor/Window/lv{0}", i+1);
            // Fills the slots in reverse, so row lv1 becomes slot 1 and lv2 becomes slot 0, the
            // slot for the newest line.
            mShowList[MaxInfoNB - i - 1] = new ExuirichLabelWithLifeTime(ObjectCommon.GetChild(gameObject, mStrBuilder.ToString()));
            mShowList[MaxInfoNB - i - 1].Reset();
        }   
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEADDITEM, OnAcceptItem);
    }
    public override void OnShow(object showParam = null)
    {
       //nothing
    }
    public override void OnClose()
    {
    }

    /************************************************************************/
    /* 面板清理函数
     */
    /************************************************************************/
    public override void OnRemove()
    {
        mStrInfos.Clear();
        mStrInfos = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEADDITEM, OnAcceptItem);

    }
    /************************************************************************/
    /*更新操作，作用为控制采集物品的显示反应时间，暂时控制在0.2秒
     */
    /************************************************************************/
    void Update()
    {
        // Hides each slot whose deadline has passed.
        for(byte i =0; i < MaxInfoNB; ++ i)
        {
            if(mShowList[i].IsActive &&
                Time.time > mShowList[i].DeathTime)
                mShowList[i].Reset();
        }
        //0.2s更新
        if (mStrInfos.Count != 0)
        {
            // At most one queued line moves per frame, and only once more than 0.2 s has passed
            // since the last one.
            if (Time.time - mLastUpdateTime > MinDelta)
            {
                mLastUpdateTime = Time.time;
                AddInfo2Panl(mStrInfos[0]);
                mStrInfos.RemoveAt(0);   
            }
        }
        // The window closes in any frame where every slot is inactive.
        bool close = true;
        for (byte i = 0; i < MaxInfoNB; ++i)
        {
            if (mShowList[i].IsActive == true)
            {
		        close = false;
		    }
        }
        if(close)
        {
            GameUIManager.instance.ShowWindow("PEM_EquipMessage", false);
        }
    }
    private void AddInfo2Panl(string content)
    {
        // Shifts from the bottom up so each slot copies its upper neighbour before that neighbour
        // changes. With two slots this copies slot 0 into slot 1, and the oldest line is dropped.
        for (byte i = MaxInfoNB - 1; i > 0; --i)
        {
            mShowList[i].Copy(mShowList[i - 1]);
        }
        mShowList[0].DeathTime = Time.time + LifeTime;
        mShowList[0].mRichLabel.text = content;
        mShowList[0].SetActive(true);
    }
    /************************************************************************/
    /* 响应物品采集，
     */
    /************************************************************************/
    private void OnAcceptItem(ClientEvent eve)
    {
        // The item id comes from the event's first parameter, and unknown ids add nothing to the
        // queue.
        uint itemId = 0;
        eve.GetParameterUInt32(ref itemId, 0);
        ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(itemId);
        if (null != item)
        {
            mStrBuilder.Length = 0;
            // Builds an icon tag from the atlas and icon, followed by the item name styled by its
            // class value.
            mStrBuilder.AppendFormat("<I=100,84,84,0>#{0}:{1}</I>  <A=0><S=TipNameLv{2}>{3}</S></A>",
				new object[]{ item.m_Atlas, item.m_Icon, item.itemClassValue, item.m_Name});
            mStrInfos.Add(mStrBuilder.ToString());
            // Reopens the window when it has been closed, so Update can run and drain the queue.
            if (!gameObject.activeInHierarchy)
            {
                GameUIManager.instance.ShowWindow("PEM_EquipMessage", true);
            }
        }
    }
};
