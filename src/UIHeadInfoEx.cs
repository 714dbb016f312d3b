/*
 * Keeps a name label, an optional dark backing sprite and an optional quest-bubble effect attached
 * to one entity slot. Init finds the child widgets, Attach binds the component to an entity and
 * resets its state, and OnUpdate, called each frame, looks up the entity again, decides visibility
 * and repositions the label through UpdatePos. An mDeleted flag set through SetDeleteFlag forces
 * the label hidden and releases its slot. AddHeadFx and DeleteHeadFx create and hand back a
 * particle effect that is parented to the NPC's transform.
 */
using FenteDex;
using UnityEngine;

public class UIHeadInfoEx : MonoBehaviour
{
	//静态临时对象
	static Vector3 TmpPosition = Vector3.zero;
	/// <summary>
	/// The static temporaries are shared by all instances; each use rewrites them in full before
	/// reading them.
	/// </summary>
	private static Vector3 TmpVector = Vector3.zero;

    private ExUIRichLabel mLabel = null;
	
	//背景
	private UISlicedSprite mBackSprite = null;

    //------------------------------ 成员变量 ------------------------------	
	public int mSlotID = (int)byte.MaxValue;
	
	public bool mIsChangeSceneClear = true;
	
	public bool mIsObjEntity = false;
	
	private uint mDatasetID = 0;

    public uint DatasetID
    {
        get { return mDatasetID; }
        set { mDatasetID = value; }
    }
	
	//上次刷新标示
	public uint mTick = 0;

	//是否创建?
	public bool mCreated = false;
    
	//是否可见?
	public bool mVisible = false;

	//是否自动消失
	public bool mAutoHide = false;

	//自动消失时间
	public uint mTimeToHide = 0;
	
	//是否显示下面的黑色矩形框
	public bool mShowBack = false;

	//是否删除
	public bool mDeleted = false;

	//缩放
    private float mScale = 0;
    private float mLabelHeight = 0;
	private bool mIsMonster = false;

	//标题是否已经添加 如果已经添加 则不再显示称号
	private bool mIsShowName = false;
	
    //头顶气泡Fx
    private ParticleInstance mQuestStateFx = null;

    /// <summary>
    /// Looks for the "r1" rich label and the "ss1" backing sprite, and sets the sprite's visibility
    /// from mShowBack.
    /// </summary>
    public void Init()
    {
        GameObject tempObj = ObjectCommon.GetChild(this.gameObject, "r1", false);
        if (tempObj != null)
        {
            mLabel = tempObj.GetComponent<ExUIRichLabel>();
        }

		tempObj = ObjectCommon.GetChild(this.gameObject, "ss1", false);
		if( tempObj != null )
		{
			mBackSprite = tempObj.GetComponent( typeof(UISlicedSprite) ) as UISlicedSprite;
			tempObj.SetActive( mShowBack );
		}
    }
	
	
	void OnDestroy()
	{
		mLabel = null;
		mBackSprite = null;
        mQuestStateFx= null;
	}
	
	/// 重置显示内容.
	private void Reset(int slot)
	{
		// The slot is passed in and kept, so mSlotID must be set before Attach, which passes the
		// current slot.
		mSlotID = slot;
		
		mIsObjEntity = false;
		
		mTick = 0;
		
		mCreated = false;
		
		mVisible = false;
		
		mAutoHide = false;
		
		mShowBack = false;
		
		mIsShowName = false;
		
		mTimeToHide = 0;
		
		mIsMonster = false;
	}
	
	/// 绑定实体.
	public void Attach(EntityCL entityCL)
	{
		SetDeleteFlag(false);	//启用
		
		// mIsObjEntity selects which EntityManager lookup is used later; it comes from IsPet here.
		Reset(mSlotID);
		
		mIsObjEntity = entityCL.IsPet();

		mIsShowName = false;

		mIsMonster = !entityCL.NeedShowName();

		// An entity that needs no name starts hidden with auto-hide on and zero time left, so
		// OnUpdate keeps it hidden.
		if (mIsMonster)
		{
			Show(false);
			mTimeToHide = 0;
			mAutoHide = true;
		}
	}
	
	//显示关闭-  隐藏也会刷新显示内容
	public void Show(bool show, bool force = false)
	{
		// A deleted label is always hidden, forced, and released from its slot, whatever the
		// caller asked for.
		if (mDeleted)
		{
			show = false;
			force = true;
			mSlotID = (int)byte.MaxValue;
		}
		
		mVisible = show;

		if (show)
		{
			UpdateLabel();
		}

		if(show != gameObject.activeSelf || force)
		{			
			gameObject.SetActive(show);
			
			// The backing sprite is turned off on every visibility change; UpdatePos turns it back
			// on to match mShowBack.
			if (mBackSprite != null)
			{
				mBackSprite.gameObject.SetActive(false);
			}
		}
	}
	
	/// 设置为删除.
	public void SetDeleteFlag(bool del)
	{
		mDeleted = del;

		if (del)
		{
			Show(false,true);
		}
	}
	
	/// 选取血条目标.
	private void OnClick()
	{
		//决定人的血条不需要 点选
		if (mIsObjEntity)
		{
			return;
		}

		// NGUI sends OnClick when this object's collider is clicked; the click selects the slot as
		// the target.
		Singleton<UserController>.GetInstance().ProcessTarget((byte)mSlotID);
	}

	//强制刷新显示内容
	public void UpdateHeadText()
	{
		mIsShowName = false;
		
		UpdateLabel();
	}

	/// 刷新显示内容.
	private void UpdateLabel ()
	{		
		// mIsShowName latches after the first successful fill, so the text is only rebuilt again
		// after UpdateHeadText clears the latch.
		if( mIsShowName )
		{
			return;
		}

		if( mLabel == null )
		{
			return;
		}

		EntityCL entity = null;
		if (mIsObjEntity)
		{
			entity = Singleton<EntityManager>.GetInstance().GetObjEntity(mSlotID);

			if (entity == null)
			{
				this.Show(false, false);
				return;
			}
		}
		else
		{
			entity = Singleton<EntityManager>.Instance.GetEntity(mSlotID);

			if (entity == null)
			{
				this.Show(false, false);
				return;
			}	
		}
		
		mIsShowName = true;
		
		mLabel.lineInterval = 0;

        string name = entity.GetHeadBarInfo();

		// When the text is unchanged, the method returns before measuring, so the previous height
		// and sprite size stay.
		if (mLabel.text != name)
		{
			mLabel.text = string.Empty;
			mLabel.text = name;
		}
		else
		{
			return;
		}

        mLabelHeight = mLabel.GetShowHeight();

		if (mBackSprite != null) 
		{
			// The backing sprite is 10 units wider than the text and as tall as the label.
			TmpVector.Set(mLabel.GetShowWidth() + 10, mLabelHeight, 1.0f);
			mBackSprite.transform.localScale = TmpVector;

			mBackSprite.pivot = UIWidget.Pivot.Top;
			mBackSprite.alpha = 0.5f;
		}
	}
    	
	/// 刷新位置.
	private void UpdatePos (EntityCL pEntity)
	{
		bool isControl = true;
		// The entity's refresh tick controls both text refresh and position updates.
		uint tTick = pEntity.GetRefurbishTick();
		
		//临时对象初始化
		if (mTick != 0)
		{
			// A zero mTick marks the first update after Attach, which takes the immediate head
			// position instead.
			TmpPosition = pEntity.GetHeadBarPos(ref isControl);
			
			// When isControl comes back false and the tick is unchanged, the position is left as
			// it is.
			if (!isControl && mTick == tTick)
			{
				return;
			}
		}			
		else
		{
			TmpPosition = pEntity.GetHeadBarPosNow();
		}

		if (mTick != tTick)
		{		
			mLabel.text = pEntity.GetHeadBarInfo();	
			mTick = tTick;			
		}
		
		mScale = UIRoot.mScale;

		// For example, Screen.height 720, head y 600, scale 1 and label height 20 give y = (600 -
		// 720) * 1 + 20 = -100.
		TmpPosition.y = TmpPosition.y - Screen.height;
		TmpPosition *= mScale;
		TmpPosition.y += mLabelHeight;
		TmpPosition.z = 0.0f;
		
		// Re-applies mShowBack, which Show switches off.
		if (mBackSprite != null && mBackSprite.gameObject.activeSelf != mShowBack)
		{
			mBackSprite.gameObject.SetActive(mShowBack);
		}
		
		TmpPosition.x = (int)TmpPosition.x;
        TmpPosition.y = (int)TmpPosition.y;
		TmpPosition.z = (int)TmpPosition.z;
		
		this.transform.localPosition = TmpPosition;
    }
    
    //隐藏头顶气泡
    public void DeleteHeadFx()
    {
        // The effect is unparented from the NPC before being passed to FxManager.AddFX.
        if (null != mQuestStateFx)
        {
            Transform parent = null;
            mQuestStateFx.Parent(parent);
            Singleton<FxManager>.GetInstance().AddFX(mQuestStateFx, 0);
            mQuestStateFx = null;
        }
    }
    
    //添加头顶气泡
    public void AddHeadFx(string fxName)
    {
        NPCEntity npcEntity = Singleton<EntityManager>.GetInstance().GetEntity(mSlotID) as NPCEntity;
        if (null == npcEntity)
        {
            return;
        }

		// Only NPCs with a CharacterController or BoxCollider get an effect; box height is taken
		// as size.y * 2.
		float InstanceObjectHeight = 0f;

		if(npcEntity.GetInstance().CharacterController != null) 
		{
			InstanceObjectHeight = npcEntity.GetInstance().CharacterController.height;	
		}
		else if(npcEntity.GetInstance().Boxcollider != null) 
		{
			InstanceObjectHeight = npcEntity.GetInstance().Boxcollider.size.y * 2;	
		}
		else 
		{
			return;		
		}
		
		// The bubble sits above the label's lines; for height 2 it is 3.2 with no lines, and 2 +
		// 0.6 + 2 * 0.4 = 3.4 with two lines.
		float tempH = InstanceObjectHeight + 1.2f;
		
		if ( mLabel != null && mLabel.GetRichLineList() != null && mLabel.GetRichLineList().GetLineCount() != 0 )
		{
			tempH = InstanceObjectHeight + 0.6f + mLabel.GetRichLineList().GetLineCount() * 0.4f;			
		}
		
        if (null != mQuestStateFx)
        {
            // The same effect is kept; a different name passes the old one to FxManager before
            // creating the new one.
            if (mQuestStateFx.InstanceObject != null && mQuestStateFx.InstanceObject.name == fxName)
            {
                return;   
            }

            Singleton<FxManager>.GetInstance().AddFX(mQuestStateFx, 0);
            mQuestStateFx = Singleton<FxManager>.GetInstance().CreateParticleInstance(fxName, npcEntity.GetInstance().Pos, 10, false);
            if (null != mQuestStateFx)
            {
                Transform transform = mQuestStateFx.InstanceObject.gameObject.transform;
                transform.parent = npcEntity.GetInstance().GetTransform();
				transform.localPosition = new Vector3(0.0f, tempH, 0.0f);
                mQuestStateFx.Play();
            }
        }
        else
        {
            mQuestStateFx = Singleton<FxManager>.GetInstance().CreateParticleInstance(fxName, npcEntity.GetInstance().Pos, 10, false);
            if (null != mQuestStateFx)
            {
                Transform transform = mQuestStateFx.InstanceObject.gameObject.transform;
                transform.parent = npcEntity.GetInstance().GetTransform();
				transform.localPosition = new Vector3(0.0f, tempH, 0.0f);
                mQuestStateFx.Play();
            }
        }
    }
    
	/// 刷新.
	public void OnUpdate()
	{
		if (mLabel == null)
		{
			Show(false, false);
			return;
		}

		EntityCL entity = null;
		
		if (mIsObjEntity)
		{
			entity = Singleton<EntityManager>.GetInstance().GetObjEntity(mSlotID);
		}
		else
		{
			entity = Singleton<EntityManager>.Instance.GetEntity(mSlotID);
		}
		
		// The bound entity no longer exists, so the label is flagged deleted, which hides it and
		// frees its slot.
		if (entity == null)
		{
			this.SetDeleteFlag(true);
			return;
		}

		bool bIsPlayer = false;

		// For players and the user, visibility follows the global show-name setting, and a hidden
		// entity is never shown.
		if (entity.IsPlayer() || entity.IsUser())
		{
			bIsPlayer = true;

			bool bIsVisible = Singleton<EntityVisibilityManager>.GetInstance().IsShowName();

			if(entity.IsHided)
			{
				bIsVisible = false;
			}

			if(bIsVisible != mVisible)
			{
				Show(bIsVisible);
			}
		}

		//Player的显示区分开  主要主角--和其他玩家
		if (!entity.IsVisible || entity.GetEntityType() == EntityType.FX || (entity.IsHided && entity.IsPlayer()))
		{
			// Hidden, invisible or FX-type entities get no label, whatever the checks above
			// decided.
			Show(false);
			return;
		}

		if (!bIsPlayer)
		{
			// Entities that need no name are shown only when the debug flag is set.
			if (!mIsMonster || xyjClient.Setting.DebugFlg)
			{
				Show(true);
			}
		}

		if (!bIsPlayer && mAutoHide)
		{
			// mTimeToHide is unsigned and counts down once per call; at zero the label hides, so a
			// value of 0 hides it right away.
			if (mTimeToHide <= 0)
			{
				Show(false);
			}
			else
			{
				mTimeToHide--;
			}
		}

		if (!mVisible)
		{
			return;
		}
		
    	// Positions are updated only for visible labels.
    	UpdatePos(entity);
	}
}
