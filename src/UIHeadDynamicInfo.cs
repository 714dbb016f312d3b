/*
 * Drives one floating head text: a position, a fade and a stepped scale animation over a lifetime
 * set by its HeadBarInfoData. UIHeadBarPanel sets the slot, text and then the data; setting the
 * data runs Init, which captures the entity's head position and rolls a random offset. The panel
 * calls OnUpdate each frame, which advances mTick and, once the lifetime has passed or the data is
 * gone, invokes DelegateDestoryHandler so the panel can pool the object. Release returns every
 * field to its default for reuse.
 */
using FenteDex;
using UnityEngine;

public class UIHeadDynamicInfo :  MonoBehaviour 
{
	public delegate void DelegateDestory(UIHeadDynamicInfo headDynamicInfo);

	protected HeadBarInfoData mInfoData = null;
	
	//计时器
	protected float mTick = 0f;
	
	/// <summary>
	/// Default slot value, restored by Release.
	/// </summary>
	protected byte mSlotID = 255;

	protected string mText = string.Empty;
	
	protected Vector3 mOriginalPos = Vector3.zero;
	
	//随机的初始偏移
	private float m_fInitX;
	private float m_fInitY;
	
	//当前速度
	private float m_fSpeedX;
	private float m_fSpeedY;
	
	//label对象（用来做alpha调节）
	public UILabel mLabel;

	//委托方法,UIHeadBarPanel中添加, 删除时回调.
	public DelegateDestory DelegateDestoryHandler;
	
	protected bool mIsVisible = true;	//默认可见
	
	// 缩放状态
	protected float mCurrentScaleTick = 0.0f;	//当前状态已经持续的时间
	/// <summary>
	/// -1 means the scale sequence has not started; UpdateScale moves it to 0 on first use.
	/// </summary>
	protected int mCurrentScaleIndex = -1;	//当前状态的索引
	
	void OnDestroy() 
	{
		Release();
		mLabel = null;
	}
	
	/// <summary>
	/// Resetting mInfoData to null matters for reuse: it makes the next infoData assignment differ
	/// from the current value, so Init always runs.
	/// </summary>
	public void Release()
	{
		mInfoData = null;
		
		mSlotID = 255;
		
		mText = string.Empty;
		
		mOriginalPos = Vector3.zero;
		
		mTick = 0f;
		
		mIsVisible = true;
		
		DelegateDestoryHandler = null;
		
		mCurrentScaleIndex = 0;
		
		mCurrentScaleIndex = -1;
		
		if (mLabel != null)
		{
			mLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Sets the info data.
	/// </summary>
	public HeadBarInfoData infoData
	{
		set 
		{
			// Init runs only when the data object changes, so assigning the same data again does
			// not re-roll the offset or speed.
			if (mInfoData != value)
			{
				mInfoData = value;
				Init();
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the slot ID.
	/// </summary>
	public byte slotID
	{
		get
		{
			return mSlotID;
		}
		set
		{
			if (mSlotID != value)
			{
				mSlotID = value;
			}
		}
	}
	
	/// <summary>
	/// Sets the text.
	/// </summary>
	public string text
	{
		set
		{
			if (mText != value)
			{
				mText = value;
				if (mLabel != null)
				{
					mLabel.text = mText;
				}
			}
		}
	}
	
	/// <summary>
	/// 初始化.
	/// </summary>
	protected void Init() 
	{
		if (mLabel == null)
		{
			mLabel = this.gameObject.GetComponent<UILabel>();
		}
		
		if (mLabel != null)
		{
			mLabel.text = mText;
		}
		
		// If no entity is found for the slot, mOriginalPos keeps its previous value, which is zero
		// after Release.
		CharacterEntity tEntity = Singleton<EntityManager>.Instance.GetEntity(mSlotID) as CharacterEntity;
		if (tEntity != null)
		{
			//位置
			bool isControl = true;
			mOriginalPos = tEntity.GetHeadBarPos(ref isControl);
			mOriginalPos.y = mOriginalPos.y - Screen.height;
		}
		// Integer Random.Range excludes the maximum, so the offsets are whole numbers in -80..79
		// and 0..29.
		m_fInitX = Random.Range(-80, 80);
		m_fInitY = Random.Range(0, 30);
		
		//初始速度
		if (mInfoData != null)
		{
			m_fSpeedX = mInfoData.mXInitSpeed;
			m_fSpeedY = mInfoData.mYInitSpeed;
		}
	}
	
	//刷新大小缩放信息
	private void UpdateScale()
	{
		// Runs from OnUpdate before the fade, so when moving has started, the fade alpha set
		// afterwards replaces any step alpha applied here.
		if (mInfoData == null || mInfoData.mHeadScaleInfoList == null)
		{
			return;
		}
		
		int count = mInfoData.mHeadScaleInfoList.Count;
		
		if (mCurrentScaleIndex >= count)
		{
			return;
		}
		
		
		int tempSize = 1;
		
		if (mLabel != null && mLabel.bitmapFont != null)
		{
			tempSize =  mLabel.bitmapFont.defaultSize;
			mLabel.fontSize = tempSize;
		}
		
		// Without auto-scale, the scale is held at 1 every frame.
		if(!mInfoData.mAutoScale || count < 1)
		{
			this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
			mCurrentScaleIndex = 0;
			
			return;
		}
		
		Vector3 vecTemp= this.transform.localScale;
		
		if (mCurrentScaleIndex < 0)
		{
			mCurrentScaleTick = 0.0f;
			
			mCurrentScaleIndex = 0;
		}
		
		HeadBarScaleInfoData info = mInfoData.mHeadScaleInfoList[mCurrentScaleIndex];
		
		// Each step waits its own mDuration and then applies its scale and alpha; for steps of 0.1
		// and 0.2 seconds, the second lands about 0.3 seconds after the start, and once the index
		// passes the list end nothing more changes.
		if (mCurrentScaleTick >= info.mDuration)
		{
			vecTemp.x = info.mXScale;
			vecTemp.y = info.mYScale;
			vecTemp.z = 1.0f;
			
			this.transform.localScale = vecTemp;

			SetAlpha1(info.mAlpha);
			
			mCurrentScaleTick = 0.0f;
			
			mCurrentScaleIndex ++;
		}
		else
		{
			mCurrentScaleTick += Time.deltaTime;
		}
	}
	
	//刷新坐标信息
	public void OnUpdate()
	{
		if (mInfoData == null)
		{
			if (DelegateDestoryHandler != null)
			{
				DelegateDestoryHandler(this);
			}
			
			return;
		}
		
		// Finished: the destroy callback lets the panel pool or destroy this object.
		if ( mTick > mInfoData.mDuration )
		{
			if (DelegateDestoryHandler != null)
			{
				DelegateDestoryHandler(this);
			}
			
			return;
		}
		
		CharacterEntity tEntity = Singleton<EntityManager>.Instance.GetEntity(mSlotID) as CharacterEntity;
		
		if (tEntity == null)
		{
			// Pushes mTick past the lifetime so the next OnUpdate takes the destroy path.
			mTick = mInfoData.mDuration + 1.0f;
			return;
		}
		
		UpdateScale();
		
		//计算偏移值
		float fX = m_fInitX;
		float fY = m_fInitY;
		
		// Before m_fStartMoveTime the text sits still at its random offset; after it, the speed
		// gains acceleration each frame and the offset grows by speed times elapsed move time.
		float deltaT = mTick - mInfoData.m_fStartMoveTime;
		
		if (deltaT > 0)
		{
			//计算速度
			m_fSpeedX += mInfoData.mXAcceleration * Time.deltaTime;
			m_fSpeedY += mInfoData.mYAcceleration * Time.deltaTime;
			
			//计算偏移
			fX += m_fSpeedX * deltaT;
			fY += m_fSpeedY * deltaT;
			
			//透明度
			float deltaTime = mInfoData.mDuration - mInfoData.m_fStartMoveTime;
			if (deltaTime == 0)
			{
				SetAlpha1(1.0f);
			}
			else
			{
				// For example, duration 2 and start 0.5 at mTick 1.25 give 1 - 0.75 / 1.5 = 0.5.
				float m_fAlpha = 1.0f - deltaT / deltaTime;
				
				SetAlpha1(m_fAlpha);
			}
		}
		
		Vector3 sPos = Vector3.zero;
		// Following text re-reads the head position each frame; otherwise it stays at the position
		// captured in Init.
		if(mInfoData.mFollowUser)
		{
			bool isControl = true;
			sPos = tEntity.GetHeadBarPos(ref isControl);
			sPos.x += fX;
			sPos.y = sPos.y - Screen.height + fY;
			sPos.z = 50.0f;
		}
		else
		{
			sPos.x = mOriginalPos.x + fX;
			sPos.y = mOriginalPos.y + fY;
		}
		
		// Scaled to UI units, then truncated to whole units before it is applied.
		sPos *= UIRoot.mScale;

		sPos.x = (int)sPos.x;
		sPos.y = (int)sPos.y;
		
		this.transform.localPosition = sPos;
		
		mTick += Time.deltaTime;
	}
	
	/// <summary>
	/// 设置当前的透明度.
	/// </summary>
	/// <param name='alpha'>
	/// 透明度.
	/// </param>
	protected void SetAlpha1(float alpha)
	{
		// Applies to every widget under this object, not only mLabel.
		UIWidget[] widgets = this.gameObject.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{
			widget.alpha = alpha;
		}
	}
	
	//设置窗口渲染切换
	public void SetVisible(bool visible)
	{
		if (mIsVisible != visible)
		{
			mIsVisible = visible;
			
			this.gameObject.SetActive(mIsVisible);
		}
	}
} 
