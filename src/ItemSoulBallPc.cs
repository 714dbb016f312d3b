/*
 * Drives one ball widget inside a larger inventory panel. Init finds the ball's child objects by
 * fixed names under a parent and routes clicks to a callback that receives this ball's level.
 * InitConnectLine places and rotates a line sprite between this ball and a previous one.
 * FlushBallUsingItemSoul then shows or hides the background, lock, label, core and line according
 * to the message state. Init must run first, because every later method reads the references it
 * stores. Free only drops those references.
 */
using Common;
using ZentaRix;
using T3Sheets;
using UnityEngine;
using FenteDex;

//-----------------------------------------------------------------------------
//点魂背包控件
//-----------------------------------------------------------------------------
public class ItemSoulBallPc 
{
	GameObject mParentGo;
	GameObject mBackGroundValid;
	GameObject mBackGroundLock;
	ParticleSystem mFxSelected;
	
	/// <summary>
	/// One slot per core child ("w", "g", "b", "p", "o" in index order); SetCore shows at most one
	/// of them.
	/// </summary>
	GameObject[] mCores = new GameObject[5];
	GameObject mLiner;
	public ParticleSystem mEffectGo;
	UILabel mValueLabel;

	int mLevel;
	TItemSoulState mCurrentBallState;
	VitalizeInvPc.HandleBallClicked mHandleClicked;
	
	const int coreCount = 5;

	UIEventListener clickListener;

	/// <summary>
	/// Static scratch vector shared by all instances; its value only means something within a
	/// single call.
	/// </summary>
	static Vector3 mTempVec;
	/// <summary>
	/// Static and shared; InitConnectLine writes the line length into x.
	/// </summary>
	static Vector3 mTempLineLVec3 =new  Vector3(0f,10f,1f);

	public GameObject Parent
	{
		get
		{
			return mParentGo;
		}
	}
	public void Init(GameObject parentObj, int level, VitalizeInvPc.HandleBallClicked handle)
	{
		// Level and handler are stored even when parentObj is null, but the early return then
		// leaves every child reference unset.
		mLevel = level;
		mHandleClicked = handle;
		mCurrentBallState = TItemSoulState.UnKnown;
		
		if (parentObj == null)
		{
			return ;
		}
		
		mParentGo = parentObj;
		
		clickListener = UIEventListener.Get(parentObj);
		// Assigning onClick replaces any earlier handler on the same parent object.
		clickListener.onClick = OnSoulClicked;
		
		Transform t = parentObj.transform.FindChild("bg");
		if (t != null)
		{
			mBackGroundValid = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("lock");
		if (t != null)
		{
			mBackGroundLock = t.gameObject;
		}
		
		GameObject go = ObjectCommon.GetChild(parentObj, "press/u_zhuling_02",false);
		if (go != null)
		{
			mFxSelected = go.GetComponent<ParticleSystem>();
		}
		
		t = parentObj.transform.FindChild("w");
		if (t != null)
		{
			mCores[0] = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("g");
		if (t != null)
		{
			mCores[1] = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("b");
		if (t != null)
		{
			mCores[2] = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("p");
		if (t != null)
		{
			mCores[3] = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("o");
		if (t != null)
		{
			mCores[4] = t.gameObject;
		}
		
		t = parentObj.transform.FindChild("effect/u_zhuling_01");
		if (t != null)
		{
			mEffectGo = t.GetComponent<ParticleSystem>();
		}
		
		t = parentObj.transform.FindChild("l1");
		if (t != null)
		{
			mValueLabel = t.gameObject.GetComponent<UILabel>();
			if(mValueLabel!=null)
			{
				// The label starts blank until a valid state writes a percentage.
				mValueLabel.text = string.Empty;
			}
		}
		
	}
	
	/// <summary>
	/// Drops references only and destroys no GameObject, so Init must run again before the ball is
	/// reused.
	/// </summary>
	public void Free()
	{
		mParentGo = null;
		mBackGroundValid = null;
		mBackGroundLock = null;
		mFxSelected = null;
		mLiner = null;
		mCores = null;
		mEffectGo = null;
		mValueLabel = null;
		clickListener = null;
		mHandleClicked = null;
	}
	
	public void InitConnectLine(GameObject liner, GameObject lastBallGo)
	{
		// The liner is stored even without a previous ball, so SetLine can still toggle it.
		mLiner = liner;
		if(lastBallGo == null)
			return;
		
		// The line sits at the world-space midpoint of the two balls but keeps its own z, so its
		// depth does not change.
		mTempVec = (mParentGo.transform.position + lastBallGo.transform.position)  / 2;
		
		mTempVec.z = mLiner.transform.position.z;
		mLiner.transform.position = mTempVec;
		
		// Length and direction come from local positions with z flattened. For example, this ball
		// at (100,0) and the last at (100,80) give a difference of (0,80), a width of 80 and a 90°
		// turn from the right axis.
		mTempVec = mParentGo.transform.localPosition;
		mTempVec.z = 0f;
		Vector3 ballGoVec = mTempVec;
		
		mTempVec = lastBallGo.transform.localPosition;
		mTempVec.z = 0f;
		Vector3 lastBallGoVec = mTempVec;
		
		mTempVec = lastBallGoVec - ballGoVec;
		mTempLineLVec3.x = mTempVec.magnitude;

		UISlicedSprite ss = mLiner.GetComponent<UISlicedSprite>();
		if(ss!=null)
		{
			// The cast truncates the length toward zero, and the height is fixed at 10.
			ss.width = (int)(mTempVec.magnitude);
			ss.height = (int)10.0f;
		}

		mLiner.transform.localRotation = Quaternion.FromToRotation(Vector3.right,mTempVec);
	}
	
	
	public void FlushBallUsingItemSoul(PBMsgVitBall itemSoul, bool isSelected)
	{
		// If the parent or either background is missing, nothing changes.
		if (mBackGroundValid == null || 
		    mBackGroundLock == null ||
		    mParentGo == null)
		{
			return ;
		}
		
		// The ball is reset to a visible, unlocked base before the switch, so a reused ball does
		// not keep an earlier lock overlay.
		mParentGo.SetActive(true);
		mBackGroundValid.SetActive(true);
		SetSelected(isSelected);
		
		mBackGroundLock.SetActive(false);

		if (itemSoul == null)
		{
			// A null message hides the ball and skips the core and line updates, and
			// mCurrentBallState keeps its previous value.
			mParentGo.SetActive(false);
			return ;
		}
		
		// The raw int is cast, so any value not listed below falls to default and hides the ball.
		mCurrentBallState = (TItemSoulState)itemSoul.state;
		switch(mCurrentBallState)
		{
		case TItemSoulState.Invalid:
		case TItemSoulState.UnKnown:
			mParentGo.SetActive(false);
			break;
			
		case TItemSoulState.NoCanVitalize:
			mBackGroundLock.SetActive(true);
			mBackGroundValid.SetActive(true);
			if (mValueLabel != null)
			{
				mValueLabel.text = string.Empty;
			}
			break;
			
		case TItemSoulState.Empty:
		case TItemSoulState.Full:
		case TItemSoulState.Normal:
			mBackGroundValid.SetActive(true);
			if (mValueLabel != null)
			{
				int value = itemSoul.value;
				// Only 1 to 100 is shown: 45 gives "45%", while 0 or 150 gives a blank label.
				if (value <= 0 || value > 100)
				{
					mValueLabel.text = string.Empty;
				}
				else
				{
					mValueLabel.text = string.Format("{0}%",itemSoul.value);
				}
			}
			break;
			
		default:
			mParentGo.SetActive(false);
			break;
		}
		
		// These run even when the switch hid the parent, so the children are set up while hidden.
		SetCore(itemSoul);
		SetLine(itemSoul);
	}
	
	public void SetSelected(bool selected)
	{
		if (mFxSelected == null)
		{
			return ;
		}
		
		if (!selected)
		{
			mFxSelected.Stop();
		}
		else
		{
			mFxSelected.Play();
		}
	}
	
	public void PlayEffect()
	{
		if (mEffectGo == null)
		{
			return ;
		}
		
		mEffectGo.Play();
	}
	
	public void StopEffect()
	{
		if (mEffectGo == null)
		{
			return ;
		}
		
		// Passing true also stops child particle systems.
		mEffectGo.Stop(true);
	}
	
	void SetCore(PBMsgVitBall soul)
	{
		if (soul == null)
		{
			return ;
		}
		
		// Every core is hidden first. Full then shows the last core (index 4), and Normal shows
		// the core at index quantity. For example, quantity 2 shows "b", while -1 or 5 shows none.
		for (int i = 0; i < coreCount; i++)
		{
			if (mCores[i] != null)
			{
				mCores[i].SetActive(false);
			}
		}
		
		switch(soul.state)
		{
		case (int)TItemSoulState.Full:
			if (mCores[coreCount - 1] != null)
			{
				mCores[coreCount-1].SetActive(true);
			}
			break;
			
		case (int)TItemSoulState.Normal:
			if (soul.quantity < 0 || soul.quantity >= coreCount)
			{
				break;
			}
			
			if (mCores[soul.quantity] != null)
			{
				mCores[soul.quantity].SetActive(true);
			}
			break;
			
		default:
			break;
		}
	}
	
	void SetLine(PBMsgVitBall soul)
	{
		// Without a liner from InitConnectLine this does nothing. The line is shown for the four
		// usable states and hidden for all others.
		if (mLiner == null)
		{
			return ;
		}
		
		if (soul == null || mLiner == null)
		{
			mLiner.SetActive(false);
			return;
		}
		
		switch(soul.state)
		{
		case (int)TItemSoulState.Full:
		case (int)TItemSoulState.NoCanVitalize:
		case (int)TItemSoulState.Empty:
		case (int)TItemSoulState.Normal:
			mLiner.SetActive(true);
			break;
			
		default:
			mLiner.SetActive(false);
			break;
		}
	}
	
	#region EventProcess
	void OnSoulClicked(GameObject go)
	{
		if (mHandleClicked == null)
		{
			return ;
		}
		
		// The callback gets the stored level, not the clicked object.
		mHandleClicked(mLevel);
	}
	
	#endregion
}
