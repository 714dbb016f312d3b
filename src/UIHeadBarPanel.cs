/*
 * Shows short-lived floating text above characters' heads in response to GEUIAddHeadDynamicPanel
 * events, using a pool so that finished text objects can be reused. Start finds the
 * "Anchor_TL/Window" label to borrow its default font and colour, then subscribes to the add event
 * and to a scene-load event. AddHeadDynamicInfo takes an object from GetHeadDynamicInfoTemplate,
 * fills it in from the event, and adds it to mUIHeadDynamicWindows, which Update advances each
 * frame. When an item ends, it calls back into RemoveHeadDynamic, which moves it into
 * mRemoveUIHeadDynamics for reuse; ClearRemoveList empties that pool on scene load, and OnRemove
 * tears everything down.
 */
using System.Collections.Generic;
using FenteDex;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class UIHeadBarPanel : GameUIPanelBase
{
	
	/// <summary>
	/// Pool cap: once mRemoveUIHeadDynamics holds this many items, RemoveHeadDynamic destroys
	/// finished items instead of keeping them for reuse.
	/// </summary>
	private const int MAX_REMOVECOUNT = 60;	//删除list的数量,多余的就直接删掉.

	/// <summary>
	/// Set in Awake from the hardware quality profile, and stays 0 when no profile is returned.
	/// </summary>
	private int MAX_SCENECOUNT = 0;	//多余不显示.
	
	public UIFont mFont;
	
	public Color mColor;
	
	GameObject mWindow = null;

	GameObject mLabelObj = null;

	UILabel mLabel = null;
	
	/// <summary>
	/// Lazily built hidden prototype that every new floating-text object is cloned from.
	/// </summary>
	GameObject mHeadDynTemObj = null;
	
	//当前头顶飘动字体集合
	protected List<UIHeadDynamicInfo> mUIHeadDynamicWindows = new List<UIHeadDynamicInfo>();
	
	//需要删除的头顶飘动字体集合
	protected List<UIHeadDynamicInfo> mRemoveUIHeadDynamics = new List<UIHeadDynamicInfo>();

	//临时Vector3对象
	private Vector3 TempVector = Vector3.zero;
	//临时对象
	private StringBuilderEx TempString = new StringBuilderEx(32);

	void Start()
	{
		if( this.gameObject == null )
		{
			return;
		}

		// Any missing piece of the window/label hierarchy ends Start before the event
		// subscriptions below, so the panel never receives add requests.
		mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor_TL/Window", false);
		if( mWindow == null )
		{
			return;
		}
		
		mLabelObj = ObjectCommon.GetChild(mWindow, "l", false);
		if( mLabelObj != null )
		{
			mLabel = mLabelObj.GetComponent<UILabel>();
		}
		
		if( mLabel == null )
		{
			return;
		}
		
		mFont = mLabel.font;
		mColor = mLabel.color;
		
		// Both handlers registered here must be unregistered in OnRemove using the same event IDs.
		RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GEUIAddHeadDynamicPanel, AddHeadDynamicInfo);

		//切换场景时 清除RemoveList
		if (HardWareQuality.mSplitSceneLoaded)
		{
			// The scene-load event is chosen by HardWareQuality.mSplitSceneLoaded; OnRemove makes
			// the same choice, so both must keep testing the same flag.
			RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GELoadSceneEnd2, ClearRemoveList);
		}
		else
		{
			RealSingleton<ClientEventManager>.Instance.AddProcessFunction(Common.GameEventID.GELoadSceneEnd, ClearRemoveList);
		}
		
	}

	void Awake()
	{
		HardWareQuality.QualityInfo tInfo = HardWareQuality.GetQualityInfo();
		if( tInfo != null )
		{
			MAX_SCENECOUNT = tInfo.mHeadBarCount;
		}
		RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUIHeadBarOk);

	}

	/// 当UI面板被打开时调用.
	/// <param name="showParam">传入参数.</param>
	public override void OnShow(object showParam = null)
	{
	}
	
	/// 当UI面板被关闭时调用.
	public override void OnClose()
	{
	}

	/// 当UI面板被移除时调用.
	public override void OnRemove()
	{
		// Destroys both the live and the pooled text objects, then nulls the lists, so Update and
		// the add path must not run after this.
		this.mFont = null;

		//清除上次进入中显示的飘动字体
		if (mUIHeadDynamicWindows != null)
		{
			for (int i = 0; i < mUIHeadDynamicWindows.Count; i++)
			{
				UIHeadDynamicInfo headDynamicInfo = mUIHeadDynamicWindows[i];
				if (headDynamicInfo != null)
				{
					UnityEngine.Object.Destroy(headDynamicInfo.gameObject);
				}
				mUIHeadDynamicWindows[i] = null;
			}
			mUIHeadDynamicWindows.Clear();
		}
		mUIHeadDynamicWindows = null;

		if (mRemoveUIHeadDynamics != null)
		{
			for (int i = 0; i < mRemoveUIHeadDynamics.Count; i++)
			{
				UIHeadDynamicInfo headDynamicInfo = mRemoveUIHeadDynamics[i];
				if (headDynamicInfo != null)
				{
					UnityEngine.Object.Destroy(headDynamicInfo.gameObject);
				}
				mRemoveUIHeadDynamics[i] = null;
			}
			mRemoveUIHeadDynamics.Clear();
		}
		mRemoveUIHeadDynamics = null;

		mWindow = null;
		mLabelObj = null;
		mLabel = null;
		mHeadDynTemObj = null;

		// Unsubscribing is needed because the event manager still holds delegates to this panel.
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEUIAddHeadDynamicPanel, AddHeadDynamicInfo);

		if (HardWareQuality.mSplitSceneLoaded)
		{
			RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELoadSceneEnd2, ClearRemoveList);
		}
		else
		{
			RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELoadSceneEnd, ClearRemoveList);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Camera.main == null)
		{
			return;
		}

		int count = mUIHeadDynamicWindows.Count;

		// Iterates from the end because OnUpdate may call RemoveHeadDynamic, which removes the
		// current item from this list; removing behind a backward index does not skip any entries.
		for(int i = count; i > 0; i --)
		{
			UIHeadDynamicInfo infoItem = mUIHeadDynamicWindows[i - 1];
			infoItem.OnUpdate();
		}
	}
	
	//得到一个UIHeadDynamicInfo
	public GameObject GetHeadDynamicInfoTemplate()
	{
		//存在RemoveList时 返回存在列表里的第一个并移除
		if (mRemoveUIHeadDynamics.Count > 0)
		{
			// Pooled items are reused oldest-first from index 0 and reactivated before being
			// returned.
			GameObject popNumObj = (GameObject)mRemoveUIHeadDynamics[0].gameObject;
			popNumObj.SetActive(true);
			mRemoveUIHeadDynamics.RemoveAt(0);
			return popNumObj;
		}

		if( mHeadDynTemObj == null ) 
		{
			// The template is built once as a child of the window, with a bottom-pivoted, freely
			// resizing outlined label and a UIHeadDynamicInfo pointing at that label.
			mHeadDynTemObj = NGUITools.AddChild(mWindow);
			mHeadDynTemObj.name = "DynamicTemplate";
			mHeadDynTemObj.layer = NGUIExTools.mUILayer;
			UILabel label = mHeadDynTemObj.AddComponent<UILabel>();
			label.pivot = UIWidget.Pivot.Bottom;
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
			mHeadDynTemObj.transform.localPosition = mLabel.transform.localPosition;
			TempVector.Set(0, 0, 0);
			// A zero scale keeps the template itself invisible; AddHeadDynamicInfo gives each
			// clone a scale of 1.
			mHeadDynTemObj.transform.localScale = TempVector;
			label.symbolStyle = NGUIText.SymbolStyle.Colored;
			Color tColor = label.effectColor;
			tColor.a = 0.3f;
			label.effectColor = tColor;
			label.effectStyle = UILabel.Effect.Outline;
			UIHeadDynamicInfo info = mHeadDynTemObj.AddComponent<UIHeadDynamicInfo>();
			info.mLabel = label;	
		}

		if(mHeadDynTemObj != null)
		{
			// Clones the template, so each new item carries its own UILabel and UIHeadDynamicInfo.
			return Instantiate(mHeadDynTemObj) as GameObject;
		}
		
		return null;
	}

	//切换场景时 清除RemoveList
	public void ClearRemoveList(ClientEvent eve)
	{
		int count = mRemoveUIHeadDynamics.Count;

		// Walks backwards so that each RemoveAt takes the last element, leaving the indices still
		// to be visited unchanged.
		for(int i = count; i > 0; i --)
		{
			GameObject popNumObj = (GameObject)mRemoveUIHeadDynamics[i - 1].gameObject;
			mRemoveUIHeadDynamics.RemoveAt(i-1);
			UnityEngine.Object.Destroy(popNumObj);
		}
	}

	//AddHeadDynamicInfo到Panel上
	public void AddHeadDynamicInfo(ClientEvent eve)
	{
		if (mWindow == null)
		{
			return;
		}

		if (!mWindow.activeInHierarchy)
		{
			return;
		}

		// An add is accepted while the count is at most MAX_SCENECOUNT; for example, with
		// MAX_SCENECOUNT 10, adds succeed at counts 0 to 10, so the list can hold 11 items.
		if (mUIHeadDynamicWindows.Count > MAX_SCENECOUNT)	//多于数量的跳过.
		{
			return;
		}

		GameObject dynObj = GetHeadDynamicInfoTemplate();
		if (dynObj == null) 
		{
			return;		
		}
		
		UIHeadDynamicInfo info = dynObj.GetComponent<UIHeadDynamicInfo>();
		if(info == null)
		{
			return;
		}
		
		byte slotID = 255;
		string eventString	 	= string.Empty;
		string infoEventType 	= string.Empty;
		
		// Event parameters: index 0 is the target slot, index 1 the text to show and index 2 the
		// key for HeadBarInfoDataManager; slotID starts at 255.
		eve.GetParameterByte(ref slotID, 0);
		eve.GetParameterString(ref eventString, 1);
		eve.GetParameterString(ref infoEventType, 2);
		
		//获取HeadBarInfoData
		HeadBarInfoData infoData = HeadBarInfoDataManager.instance.GetHeadBarInfoData(infoEventType);
		
		ExUIRichFontStyle fontStyle = null;

		if (infoData != null)
		{
			fontStyle = ExUIRichStyle.GetFontStyle(infoData.mStyle);
		}
		
		// With no info data or no matching style, the font and colour taken from the window label
		// in Start are used instead.
		Color tColor = fontStyle != null ? fontStyle.GetFontInfo().mFontColor : mColor;
		UIFont tFont =  fontStyle != null ? fontStyle.GetFont() : mFont;
		
		dynObj.transform.parent = mWindow.transform;
		dynObj.layer = NGUIExTools.mUILayer;
		dynObj.name = TempString.ToString();
		TempVector.Set(1.0f, 1.0f, 1.0f);
		dynObj.transform.localScale = TempVector;
		
		// slotID and text must be set before infoData, because the infoData setter runs Init,
		// which reads the slot and text.
		info.slotID = slotID;
		info.text = eventString;
		// Each item calls this delegate when its duration ends or its data is missing, which
		// routes it back to RemoveHeadDynamic.
		info.DelegateDestoryHandler = RemoveHeadDynamic;
		info.infoData = infoData;

		if (info.mLabel != null)
		{
			info.mLabel.font = tFont != null ? tFont : mFont;
			info.mLabel.color= tColor;
		}

		mUIHeadDynamicWindows.Add(info);
	}
	
	protected List<UIHeadDynamicInfo> GetDynamicInfoAtSlot(byte slotID)
	{
		// Returns null rather than an empty list when no live item uses the slot.
		List<UIHeadDynamicInfo> temInfo = null;
		
		foreach(UIHeadDynamicInfo info in  mUIHeadDynamicWindows)
		{
			if(info.slotID == slotID)
			{
				if (temInfo == null)
				{
					temInfo = new List<UIHeadDynamicInfo>();
				}
				temInfo.Add(info);
			}
		}
		return temInfo;
	}
	
	//移除头顶飘动字体UIHeadDynamicInfo
	public void RemoveHeadDynamic(UIHeadDynamicInfo headDynamicInfo)
	{
		// Ignores items that are not currently live, so a second callback for the same item does
		// nothing.
		if (!mUIHeadDynamicWindows.Contains(headDynamicInfo))
		{
			return;
		}
		
		if (mUIHeadDynamicWindows.Contains(headDynamicInfo))
		{
			mUIHeadDynamicWindows.Remove(headDynamicInfo);
		}

		//如果移除的list里面数量大于一定数值 则直接删掉
		if (mRemoveUIHeadDynamics.Count >= MAX_REMOVECOUNT)
		{
			// The pool is full, so the object is destroyed rather than kept.
			UnityEngine.Object.Destroy(headDynamicInfo.gameObject);
			return;
		}

		if (!mRemoveUIHeadDynamics.Contains(headDynamicInfo))
		{
			// Release clears the item's data, text and callback so a reused object starts clean.
			headDynamicInfo.Release();
			mRemoveUIHeadDynamics.Add(headDynamicInfo);
		}
	}
}
