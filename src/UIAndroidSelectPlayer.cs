/*
 * Runs the character-selection screen. It turns the client's character summaries into a list of
 * tabs, builds a 3D player entity for the selected slot, and lets the player enter the game, go
 * back to login, delete or undelete a character, or turn the model by swiping. OnShow resets the
 * selection to the create slot and raises IsRefreshButton, and Update then rebuilds the tabs and
 * entity arrays once summaries exist. Entities are built per slot only when first needed, and
 * spawn callbacks plus the IsActivePlayer flag let Update finish placing the model over later
 * frames. OnClose hands the selected spawn to CharacterSpawnManager when entering the game, while
 * OnRemove restores controller radii and unhooks the touch and event handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using T3Sheets;
using FenteDex;
using T3MsgHandle;
using Common;

public class UIAndroidSelectPlayer : GameUIPanelBase
{
    /// <summary>
    /// Factors that ChangeCurrentPlayer applies to mOriginalScale by sex; for example, an original
    /// scale of (1,1,1) becomes (0.88,0.88,0.88) for a female model and (0.8,0.8,0.8) for a male
    /// one.
    /// </summary>
    const    float                    mFemaleScale = 0.88f;
    const    float                    mMaleScale = 0.8f;
    /// <summary>
    /// Slots 0 to 2 hold characters, so mInvalidSlot equals this count and is one past the last
    /// real slot; it marks the "create character" tab instead of a real character.
    /// </summary>
    public   const byte               mMaxCharacter = 3;
	public   const byte               mInvalidSlot = 3;
    
    GameObject                        mWindow;
    GameObject                        mWindowLeft;
    GameObject                        mWindowRight;
    GameObject                        mPlayerParent;
    
    ExUIListViewTest                  mUICharSummarys;
    /// <summary>
    /// Scale of mPlayerParent captured in Awake, so the per-sex factors multiply a fixed base
    /// instead of compounding on each switch.
    /// </summary>
    Vector3                           mOriginalScale;
    /// <summary>
    /// Index of the selected slot: 0 to 2 for a character, or mInvalidSlot for the create tab; it
    /// also indexes mUsers and mPlayerContorlRadius.
    /// </summary>
    int                               mCharacteSelect;
    /// <summary>
    /// Holds one entity per summary, filled only when a slot is first viewed; reallocated by
    /// OnUpdateCharacterSummary and nulled by ClearAllCharacter.
    /// </summary>
    PlayerEntity[]                    mUsers;
    /// <summary>
    /// Original CharacterController radius per slot before enlargement; 0 means not yet saved, and
    /// OnRemove writes these values back.
    /// </summary>
    float[]                            mPlayerContorlRadius;
    /// <summary>
    /// Multiplier applied to each controller radius in UpdateUserStatus; for example, a radius of
    /// 0.3 becomes 1.5.
    /// </summary>
    float mControlBigger = 5.0f;
    
    /// <summary>
    /// Time carried between countdown ticks in OnUpdateCountDown; the remainder after each whole
    /// second is kept.
    /// </summary>
    public   float                    mDeltaTime = 0;
    private  UILabel                  mCharacterState;
    private  UISlicedSprite           mDeleteBtmEffect;

    /// 是否是第一次加载用户数据
    private bool mIsFirst;
    /// <summary>
    /// Set by OnShow2; Update consumes it once summaries are available and rebuilds the tab list.
    /// </summary>
    private bool IsRefreshButton;
    /// <summary>
    /// Becomes true only after OnUpdateCharacterSummary has allocated the arrays;
    /// CreatePlayerObject does nothing until then.
    /// </summary>
    private bool IsCharacterSummaryUpdate;
    /// <summary>
    /// Raised by UpdateUserStatus for the selected entity; Update calls ActivePlayer every frame
    /// until the model's instance exists and ActivePlayer clears it.
    /// </summary>
    private bool IsActivePlayer;
    
    /// <summary>
    /// Static, so the summary count recorded by the last FlushSummaryInfo is shared across panel
    /// instances.
    /// </summary>
    private static byte mLastPlayerCounts = 0;
    private UIPanel mPanel;
    /// <summary>
    /// When true, OnClose hands the selected spawn to CharacterSpawnManager; the back and delete
    /// paths clear it so the spawn is discarded instead.
    /// </summary>
    private bool IsEnterGame;
    private bool mSlippageEnable;      // 控制是否可以旋转角色标志位

    void Awake()
    {
        // These handlers are removed again in OnRemove, so the pair must stay balanced.
        EasyTouch.On_SlippageStart += OnEasyTouchDragStart;
        EasyTouch.On_Slippage += OnEasyTouchDrag;
        EasyTouch.On_SlippageEnd += OnEasyTouchDragEnd;

        // mPanel is fetched only when a separate selection scene is configured; OnShow and
        // OnSceneShow use it to hide the UI while that scene loads.
        if (xyjClient.mLoginSceneSetting != null && xyjClient.mLoginSceneSetting.SelectScene != null && xyjClient.mLoginSceneSetting.SelectScene.SceneEnable)
        {
            mPanel = gameObject.GetComponent<UIPanel>();
        }

        // Tab text is refreshed whenever a summary changes; OnRemove removes this handler.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GECharacterSummaryChanged, OnPlayerCreate);

        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        // Each missing window ends Awake early, so no buttons are wired and the flags at the end
        // keep their default values.
        if (mWindow == null)
        {
            ClientCommon.Log("Init Character Select Panel Window Failed");
            return;
        }
        mWindowLeft  =  ObjectCommon.GetChild(gameObject, "Anchor_left/Window");
        if (mWindowLeft == null)
        {
            ClientCommon.Log("Init Character Select Panel Window Failed");
            return;
        }
        mWindowRight = ObjectCommon.GetChild(gameObject, "Anchor_right/Window");
        if (mWindowRight == null)
        {
            ClientCommon.Log("Init Character Select Panel Window Failed");
            return;
        }


        mPlayerParent = ObjectCommon.GetChild(mWindow, "lv_pl/Player");
		// Without this parent, ChangeCurrentPlayer treats every slot as invalid.
		if( mPlayerParent != null)
		{
			mOriginalScale = mPlayerParent.transform.localScale;
		}

        {
            ExUIButton btmOk = ObjectCommon.GetChildExUIButton(mWindowRight, "$b_ok" );
            if (btmOk != null)
            {
                btmOk.OnButtonClick = EnterGame;
            }
        }
        
        {
            ExUIButton btmBack = ObjectCommon.GetChildExUIButton(mWindowLeft, "lv4/$b_back");
            if (btmBack != null)
            {
                btmBack.OnButtonClick = OnBackClick;
            }
        }

        
        {
            ExUIButton btmDelete = ObjectCommon.GetChildExUIButton(mWindowLeft, "lv3/$b_delect");
            if (btmDelete != null)
            { 
                btmDelete.OnButtonClick = DeleteCharacter;
            }
        }

       // All tabs live in this list; a null lookup makes the tab, countdown and summary-change
       // code return early.
       mUICharSummarys = ObjectCommon.GetChildExUIListViewTest(mWindowRight, "sv/ExUIGrid/ExUIDragPanelContents/list_acc");

       {
            mCharacterState = ObjectCommon.GetChildUILabel(mWindowLeft, "lv3/$b_delect/$l1");
            if (mCharacterState != null)
            {
                // This label is switched between the delete and cancel-delete texts by
                // FlushDeleteCountDown.
                mCharacterState.gameObject.SetActive(true);
            }
        }

        {
            mDeleteBtmEffect = ObjectCommon.GetChildUISlicedSprite(mWindowLeft,  "lv3/$b_delect/effect");
            if (mDeleteBtmEffect != null)
            {
                // Hidden until the selected character is in the deleting state.
                mDeleteBtmEffect.gameObject.SetActive(false);
            }
        }


        // mIsFirst lets Update call CreatePlayerObject only for the first rebuild of the
        // summaries; IsEnterGame defaults to true, so a normal close hands the spawn to the game.
        this.mIsFirst = true;
        this.mCharacteSelect = 0;
        IsRefreshButton = false;
        IsCharacterSummaryUpdate = false;
        this.IsEnterGame = true;
    }

    void    Update()
    {
        // Once the selected entity's spawn reports READY, its start animation transition is ended
        // every frame.
        if (mCharacteSelect < mMaxCharacter && mCharacteSelect >= 0 && mUsers != null)
        {
            CharacterEntity player = mUsers[mCharacteSelect];
            if (player != null)
            {
                if (player.EntitySpawn != null && player.EntitySpawn.Status == SpawnData.SpawnStatus.READY)
                {
                    player.EndAnimTransition();
                }
            }
        }
        // Waits for at least one summary from GameClient before rebuilding; the flag stays set
        // until then.
        if (IsRefreshButton && Singleton<GameClient>.GetInstance().GetSummaryCount() > 0)
        {
            OnUpdateCharacterSummary();
            IsRefreshButton = false;
        }
        // On the first rebuild the selection is still mInvalidSlot from OnShow2, so
        // CreatePlayerObject switches to the character creation window unless a tab click changed
        // the selection first.
        if (this.mIsFirst && IsCharacterSummaryUpdate && Singleton<GameClient>.GetInstance().GetSummaryCount() > 0)
        {
            this.mIsFirst = false;
            CreatePlayerObject();
        }

        // Retried each frame because the entity's instance may not exist yet; ActivePlayer clears
        // the flag only after it succeeds.
        if (IsActivePlayer && mUsers != null && mUsers.Length > mCharacteSelect && mCharacteSelect >= 0)
        {
            ActivePlayer(mUsers[mCharacteSelect]);
        }
        
        // Runs every frame, even before any summaries arrive.
        OnUpdateCountDown();
    }

	/// <summary>
	/// Called by each tab with its mSlot; clicking the already selected tab does nothing, and the
	/// create tab passes mInvalidSlot, so CreatePlayerObject opens the creation window.
	/// </summary>
	private void OnTabClicked(byte index)
	{
        if (mCharacteSelect == index)
        {
            return;
        }
        
        CharSummary msg = Singleton<GameClient>.GetInstance().GetCharSummary(index);
		if(msg != null)
		{
			// Updates the delete button text and effect before the selection changes, so they
			// match the newly chosen character.
			FlushDeleteCountDown(msg);
		}
		
		this.mCharacteSelect = index;
		CreatePlayerObject();
	}

	/// <summary>
	/// Either opens the creation window for the create slot or shows the selected character's
	/// model; any exception is logged as a warning and not rethrown.
	/// </summary>
	void CreatePlayerObject()
	{
		try{
            if (!IsCharacterSummaryUpdate)
			{
				return;
			}
            if (Singleton<GameClient>.GetInstance().GetSummaryCount() > 0)
			{
				if(mCharacteSelect == mInvalidSlot)
				{
					GameUIManager.instance.ShowWindow("PCP_CharSelect",false);
					GameUIManager.instance.ShowWindow("PCP_CharCreate");
					return;
				}


				ChangeCurrentPlayer();
			}
		}catch (System.Exception ex)
		{
			UnityEngine.Debug.LogWarning("Creat Failed: " + ex.ToString());
		}
	}
	
    /// 角色创建完成后回调
    void OnPlayerCreate(ClientEvent eve)
    {
        // Each tab re-reads its own summary; tabs that are not UICharacterSummary are skipped.
        if (mUICharSummarys != null)
        {
			for (int i = 0, for_size =mUICharSummarys.GetCount(); i < for_size; ++i)
			{
				UICharacterSummary createPanel = mUICharSummarys.GetElmBySlot(i) as UICharacterSummary;
				if (createPanel == null)
				{
					continue;
				}

                createPanel.ChangeSummary();
			}
        }
    }

    /// <summary>
    /// Bound to the model's double-click in ActivePlayer, so double-tapping the character enters
    /// the game.
    /// </summary>
    void OnClickUser(GameObject go, int mouseID)
    {
        EnterGame();
    }

    void EnterGame()
    {
        // Closes the confirmation popup first so a pending delete prompt does not stay open over
        // the loading screen.
        if (GameUIManager.instance.IsPanelVisible("PAF_Affirm"))
        {
            GameUIManager.instance.ShowWindow("PAF_Affirm", false);
        }
        SelectChar();
    }

    /// <summary>
    /// Clearing IsEnterGame first makes OnClose discard the spawn instead of handing it to the
    /// game. The window is hidden, the server connection is dropped, and the state returns to
    /// login.
    /// </summary>
    void OnBackClick()
    {
        this.IsEnterGame = false;
        GameUIManager.instance.ShowWindow("PCP_CharSelect", false);
        Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer(101);
        Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
        Singleton<CharacterSpawnManager>.GetInstance().RemoveObjectSpawn();
    }

    /// <summary>
    /// Refuses to enter with a character that is being deleted. Otherwise it shows the loading
    /// window, records the index in GameClient, and queues a GESelectChar event whose parameters
    /// are, in order, the tab index, the server slot and MainLand.
    /// </summary>
    void SelectChar()
    {
        CharSummary characterSummary = Singleton<GameClient>.GetInstance().GetCharSummary(this.mCharacteSelect);
		if(characterSummary == null)
		{
            UnityEngine.Debug.LogWarning("SelectChar && summary == null");
			return;
		}
		
        if (characterSummary.LoginState == TLoginState.TLoginState_Deleting)
        {
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("ENTER_GAME_FAIL");
	        return; 
        }
        
        GameUIManager.instance.ShowLoadingWindow(Common.LoadingWord.Connecting);
        Singleton<GameClient>.GetInstance().SetSelectCharIndex(mCharacteSelect);

        ClientEvent ct = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GESelectChar);
        if(ct != null)
        {
            ct.SetID(Common.GameEventID.GESelectChar);
            ct.AddParameter((int)mCharacteSelect);
			ct.AddParameter((int)characterSummary.CharacterSlot);
            ct.AddParameter(characterSummary.MainLand);
        }
    }

    /// <summary>
    /// Acts as a toggle: for a character already in the deleting state it sends a cancel request
    /// right away; otherwise it asks for confirmation, and OnRealDelete sends the actual delete.
    /// </summary>
    void DeleteCharacter()
    {
        CharSummary characterSummary = Singleton<GameClient>.GetInstance().GetCharSummary(mCharacteSelect);
        if( characterSummary == null)
        {
            return;
        }

		if(characterSummary.LoginState == TLoginState.TLoginState_Deleting)
		{
			MsgClient.CancelDelete(characterSummary.CharacterSlot);
			return;
		}
		Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRealDelete;
		Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_delete");
		GameUIManager.instance.ShowWindow("PAF_Affirm", true, null);
    }

	/// <summary>
	/// Reads the summary again at confirmation time, so it deletes whichever slot is selected when
	/// the popup is accepted. The window then closes with IsEnterGame false.
	/// </summary>
	void OnRealDelete()
	{
		 CharSummary characterSummary = Singleton<GameClient>.GetInstance().GetCharSummary(mCharacteSelect);
        if( characterSummary == null)
        {
            return;
        }
        MsgClient.DeleteCharNew(characterSummary.CharacterSlot);
        IsEnterGame = false;
        GameUIManager.instance.ShowWindow("PCP_CharSelect", false);
	}

    void OnWeaponLoaded()
    {
    }

    /// 激活主角
    void ActivePlayer(PlayerEntity player)
    {
        // Returns without clearing IsActivePlayer, so Update tries again on the next frame.
        if (player == null || player.GetInstance() == null || player.GetInstance().InstanceObject == null)
            return;
        GameObject GO = player.GetInstance().InstanceObject;
        // Kept for the swipe handlers and OnClose, which turn this transform.
        mPlayerTran = GO.transform;
        GO.SetActive(true);
        // In scene mode the model is placed and turned in world space from the settings, and the
        // entity's direction and target rotation are synced so it does not turn back.
        if (xyjClient.mLoginSceneSetting != null && xyjClient.mLoginSceneSetting.SelectScene != null && xyjClient.mLoginSceneSetting.SelectScene.SceneEnable)
        {
            Vector3 pos = new Vector3(xyjClient.mLoginSceneSetting.SelectScene.PlayerPosX, xyjClient.mLoginSceneSetting.SelectScene.PlayerPosY, xyjClient.mLoginSceneSetting.SelectScene.PlayerPosZ);
            player.SetPosition(pos);
            GO.transform.rotation = Quaternion.Euler(xyjClient.mLoginSceneSetting.SelectScene.PlayerRotX, xyjClient.mLoginSceneSetting.SelectScene.PlayerRotY, xyjClient.mLoginSceneSetting.SelectScene.PlayerRotZ);
            player.Dir(GO.transform.rotation.eulerAngles);
            player.SetWantRotation(GO.transform.rotation);
        }
        else
        {
            // Without a scene, the model is parented under the UI node at its origin with unit
            // scale and moved to the UI layer, so it renders with the panel.
            GO.transform.parent = mPlayerParent.transform;
            GO.transform.localPosition = Vector3.zero;
            GO.transform.localRotation = Quaternion.identity;
            GO.transform.localScale = Vector3.one;
            GO.layer = NGUIExTools.mUILayer;
        }
        CharacterGameObjectTracker tracker = GO.GetComponent<CharacterGameObjectTracker>();
        if (tracker != null)
        {
            // Only a double-click is handled; the single-click handler is cleared.
            tracker.MouseDBDown = OnClickUser;
            tracker.MouseDown = null;
        }
        IsActivePlayer = false;
    }
    
    /// <summary>
    /// Adds the frame time and raises updated once at least a second has built up, keeping the
    /// remainder. For example, 0.98 plus a 0.05 frame gives 1.03, so updated is true and 0.03 is
    /// carried over. Every tab slot then gets the flag.
    /// </summary>
    void    OnUpdateCountDown()
    {
        bool updated = false;
        mDeltaTime += Time.deltaTime;
        if (mDeltaTime >= 1.0f)
        {
            updated = true;
            mDeltaTime -= 1;
        }

        if (mUICharSummarys == null)
        {
            return;
        }
        
        // Scans the three character slot positions; a create tab at one of them receives the call
        // too, and empty positions are skipped.
        for (int i = 0; i < mMaxCharacter; ++i)
        {
			UICharacterSummary tab = mUICharSummarys.GetElmBySlot(i) as UICharacterSummary;
			if(tab == null)
			{
				continue;
			}
            tab.UpdateCountDown(updated);
        }
    }

    /// <summary>
    /// Hides a non-selected model and detaches its click handlers so a hidden character cannot be
    /// double-clicked into the game.
    /// </summary>
    void QuietPlayer(PlayerEntity player)
    {
        if (player == null || player.GetInstance() == null || player.GetInstance().InstanceObject == null)
            return;
        GameObject GO = player.GetInstance().InstanceObject;
        GO.SetActive(false);
        CharacterGameObjectTracker tracker = GO.GetComponent<CharacterGameObjectTracker>();
        if (tracker != null)
        {
            tracker.MouseDBDown = null;
            tracker.MouseDown = null;
        }
    }
    
    // 角色页面角色加载完成后回调
    void OnPlayerSpawnComplete()
    {
        // Runs the callback branch of UpdateUserStatus to finish creating any entity whose spawn
        // has loaded, then drops the loading window that CreateNewPlayerEntity showed.
        UpdateUserStatus(true);
        if (GameUIManager.instance.IsPanelVisible("PLd_Loading"))
        {
            GameUIManager.instance.ShowWindow("PLd_Loading",false);
        }
    }
    
    /// <summary>
    /// With isCallBack false it only reads existing entities. With true it also finishes entities
    /// whose spawn is READY but whose instance is missing, unregistering the callback first so it
    /// is not run twice. In both cases the selected slot is marked for activation and the others
    /// are hidden.
    /// </summary>
    void UpdateUserStatus(bool isCallBack = false)
    {
        if (mUsers == null)
        {
            return;
        }

        for (int i = 0; i < mUsers.Length; ++i )
        {
            PlayerEntity player = null;
            if (!isCallBack)
            {
                player = GetPlayerEntity(i);
            }
            else
            {
                if (mUsers != null && mUsers.Length > i && i >= 0)
                {
                    player = mUsers[i];
                    if (player != null)
                    {
                        if (player.GetInstance() == null || player.GetInstance().InstanceObject == null)
                        {
                            // Status is read without checking EntitySpawn for null, so an entity
                            // reaching this branch must still hold its spawn.
                            if (player.EntitySpawn.Status == SpawnData.SpawnStatus.READY)
                            {
                                player.EntitySpawn.UnRegisterLoadCompleteEvent(OnPlayerSpawnComplete);
                                player.OnCharacterCreated();
                            }
                        }
                    }
                }
            }
            if (player != null)
            {
                
				if (i ==  mCharacteSelect)
                {
                    IsActivePlayer = true;
                    // The selected entity restarts its start animation each time the status is
                    // updated; Update later ends the transition once the spawn is READY.
                    player.SetAnimation( TAnimStateStateId.StartAnimtion);
                }
				else
				{
					QuietPlayer(player);
				}

                // 处理角色不能向下移动的问题
                if (mPlayerContorlRadius[i] == 0 && player.GetInstance() != null)
                {
                    CharacterController controller = player.GetInstance().CharacterController;
                    if (controller != null)
                    {
                        mPlayerContorlRadius[i] = controller.radius;
                        controller.radius = controller.radius * mControlBigger;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Builds an entity from the character sheet and stores it in the selected slot before the
    /// spawn check, so mUsers may hold an entity even when null is returned. On success it shows
    /// the loading window and registers OnPlayerSpawnComplete. It returns null when the summary or
    /// sheet is missing.
    /// </summary>
    PlayerEntity CreateNewPlayerEntity(CharSummary characteSummary)
    {
        if (characteSummary == null)
        {
            return null;
        }
        PlayerEntity player = null;
        T3Sheets.CharacterSheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByID(characteSummary.SheetID) as T3Sheets.CharacterSheet;
        if (sheet != null)
        {
            player = new PlayerEntity();
            mUsers[mCharacteSelect] = player;
            byte slot = characteSummary.CharacterSlot;
            player.LoadAllAnim = true;
            player.BuildEntity(slot, sheet);
            player.SetMode(MBEHAV.EMode.NORMAL);
            player.IsHided = false;
            PlayerSpawn spawn = player.EntitySpawn as PlayerSpawn;
            if (spawn == null)
            {
                return null;
            }
            GameUIManager.instance.ShowLoadingWindow(Common.LoadingWord.Loading);
            spawn.RegisterLoadCompleteEvent(OnPlayerSpawnComplete);
            
            ///设置视觉属性
            player.UpdateVisualPropertyVpa(0,(long)characteSummary.VisualPropA.VProperty64, 0);
            player.UpdateVisualPropertyVpb(0,(long)characteSummary.VisualPropB.VProperty64, 0);
            player.UpdateVisualPropertyVpc(0, (long)characteSummary.VisualPropC.VProperty64, 0);
        }
        return player;
    }

    /// <summary>
    /// Returns null for an unallocated array or an out-of-range index, including mInvalidSlot when
    /// fewer than four entries exist.
    /// </summary>
    PlayerEntity GetPlayerEntity(int index)
    {
        if (mUsers == null || mUsers.Length <= index || index < 0)
        {
            return null;
        }

        PlayerEntity player = mUsers[index];
 		return player;
    }

    /// <summary>
    /// Reuses the slot's entity or creates one. If neither works, or there is no model parent, the
    /// selection falls back to mInvalidSlot.
    /// </summary>
    void ChangeCurrentPlayer()
    {
        PlayerEntity player = GetPlayerEntity(mCharacteSelect);
        if (player == null)
        {
            player = CreateNewPlayerEntity(Singleton<GameClient>.GetInstance().GetCharSummary(mCharacteSelect));
        }
		if (player == null || mPlayerParent == null)
		{
			this.mCharacteSelect = UIAndroidSelectPlayer.mInvalidSlot;
			return;
		}


		// Scales the shared parent, not the model, so the factor for the current character
		// replaces the previous one.
		if (player.mPlayerSex == ESex.Female)
		{
			mPlayerParent.transform.localScale = mOriginalScale * mFemaleScale;
		}
		else if (player.mPlayerSex == ESex.Male)
		{
			mPlayerParent.transform.localScale = mOriginalScale * mMaleScale;
		}
		else
		{
			mPlayerParent.transform.localScale = mOriginalScale;
		}

        // OnWeaponLoaded is called at once if the weapon object already exists, and is also
        // registered for later loading.
        if (player.GetWeapon() != null)
        {
            if (player.GetWeapon().Object != null)
            {
                OnWeaponLoaded();
            }
            if (player != null && player.GetWeapon() != null)
            {
                player.GetWeapon().RegisterLoadCompleteHanle(OnWeaponLoaded);
            }
        }
       
        // Called without the callback flag: it only marks the selected entity for activation and
        // hides the others.
        UpdateUserStatus();
    }
    
    /// <summary>
    /// Empties the tab list and releases each entity through OnRemoveOldEntity before dropping the
    /// array; mPlayerContorlRadius is left as it is.
    /// </summary>
    void    ClearAllCharacter()
  	{
        if (mUICharSummarys != null)
        {
            mUICharSummarys.Clear();
        }

        if (mUsers != null)
        {
            for (int i = 0; i < mUsers.Length; ++i)
            {
                if (mUsers[i] != null)
                {
                    mUsers[i].OnRemoveOldEntity();
                    mUsers[i] = null;
                }
            }
            
            mUsers = null;
        }
   	}

	/// <summary>
	/// Adds one tab per non-null summary, tagged with its summary index, and, while fewer than
	/// three tabs exist, one create tab tagged mInvalidSlot. For example, two characters give tabs
	/// with slots 0, 1 and 3.
	/// </summary>
	void FlushSummaryInfo()
	{
        if (mUICharSummarys == null)
        {
            return;
        }

        CharSummary   firstNewPlayer = null;
        int           firstNewPlayerIndex = 0;		
        for (int i = 0; i < Singleton<GameClient>.GetInstance().GetSummaryCount(); ++i)
        {
            CharSummary character = Singleton<GameClient>.GetInstance().GetCharSummary(i);
            if (character == null)
            {
                continue;
            }
            UICharacterSummary tab = mUICharSummarys.AddElmToList<UICharacterSummary>();
            tab.UpdateDataWithSummary(character);
			tab.mSlot = (byte)i;
			tab.mClicked = OnTabClicked;

            // A later new player overwrites an earlier one, so the highlighted tab is the last new
            // player found, or list position 0 when there is none.
            if (character.IsNewPlayer)
            {
                firstNewPlayer = character;
                firstNewPlayerIndex = i;
            }
        }

        if (mUICharSummarys.GetCount() < 3)
        {
            UICharacterSummary tab = mUICharSummarys.AddElmToList<UICharacterSummary>();
            tab.DrawAsCreateTab();
            tab.mSlot = (byte)UIAndroidSelectPlayer.mInvalidSlot;
			tab.mClicked = OnTabClicked;
        }

        // Looks up by list position, which matches the summary index only when no summary was
        // skipped as null.
        UICharacterSummary firstTab = mUICharSummarys.GetElmBySlot(firstNewPlayerIndex) as UICharacterSummary;
        if (firstTab != null)
        {
            firstTab.SetTabState(true);
        }

        mLastPlayerCounts = (byte)Singleton<GameClient>.GetInstance().GetSummaryCount();
	}
	
    /// <summary>
    /// Order matters: old entities are released before the arrays are reallocated to the current
    /// summary count, and IsCharacterSummaryUpdate is set only after the tabs exist.
    /// </summary>
    void OnUpdateCharacterSummary()
    {
        ClearAllCharacter();

        mUsers = new PlayerEntity[Singleton<GameClient>.GetInstance().GetSummaryCount()];
        mPlayerContorlRadius = new float[Singleton<GameClient>.GetInstance().GetSummaryCount()];
        for (int i = 0; i < mPlayerContorlRadius.Length; ++i )
        {
            mPlayerContorlRadius[i] = 0.0f;
        }
        FlushSummaryInfo();
        IsCharacterSummaryUpdate = true;
    }

    /// <summary>
    /// Switches the delete button between its two modes to match DeleteCharacter: the delete text
    /// with the effect hidden for a normal character, or the cancel text with the effect shown
    /// while deletion is pending.
    /// </summary>
    private void FlushDeleteCountDown(CharSummary characterSummary)
    {
        if (characterSummary == null)
        {
            return;
        } 
        if (characterSummary.LoginState != TLoginState.TLoginState_Deleting)
        {
            if (mCharacterState != null)
            {
                mCharacterState.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("DeleteCharacter");
            }
            if (mDeleteBtmEffect != null)
            {
				mDeleteBtmEffect.gameObject.SetActive(false);
            }
            return;
        }
        
        if (mCharacterState != null)
        {
            mCharacterState.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("CancelDelete");
        }
        if (mDeleteBtmEffect != null)
        {
			mDeleteBtmEffect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// OnShow2 runs before the scene check, so the selection reset and refresh happen with or
    /// without a separate scene. Loading the scene also needs a non-empty name and a resource
    /// config.
    /// </summary>
    public override   void    OnShow(System.Object showParam = null)
	{
        Singleton<AutoBattleManager>.GetInstance().CheckScene(null);

        if (LoginCameraMove.Instance != null)
        {
            LoginCameraMove.Instance.Stop();
        }

        OnShow2();

        if (xyjClient.mLoginSceneSetting == null || xyjClient.mLoginSceneSetting.SelectScene == null || !xyjClient.mLoginSceneSetting.SelectScene.SceneEnable
            || string.IsNullOrEmpty(xyjClient.mLoginSceneSetting.SelectScene.SceneName))
        {
            return;
        }
        TextFileHolder config = ResourceConfigManager.instance.GetConfig(xyjClient.mLoginSceneSetting.SelectScene.SceneName);
        if (config == null)
        {
            return;
        }

        if (mPanel != null)
        {
            // The panel stays hidden until OnSceneShow turns it back on after the scene has
            // loaded.
            mPanel.enabled = false;
        }
		mScene = SceneManager.Instance.LoadLoginScene(xyjClient.mLoginSceneSetting.SelectScene.SceneName, OnSceneShow, true);
        
	}

    /// <summary>
    /// Load callback for the selection scene. It closes the loading window, ends the load if this
    /// scene is still current or releases it otherwise, shows the panel again and moves the main
    /// camera to the configured pose.
    /// </summary>
    private void OnSceneShow()
    {
        GameUIPanelBase window = GameUIManager.instance.GetWindow("PLS_LoadScene");
        if (window != null)
        {
            GameUIManager.instance.ShowWindow("PLS_LoadScene", false);
        }
        if (mScene != null)
        {
            if (SceneManager.Instance.mScene == mScene)
            {
                SceneManager.Instance.CloseSceneLoad();
            }
            else
            {
                mScene.Release();
            }
            mScene = null;
        }
        mPanel.enabled = true;
        if (Camera.main != null)
        {
            Camera.main.transform.position = new Vector3(xyjClient.mLoginSceneSetting.SelectScene.CamPosX, xyjClient.mLoginSceneSetting.SelectScene.CamPosY, xyjClient.mLoginSceneSetting.SelectScene.CamPosZ);
            Camera.main.transform.rotation = Quaternion.Euler(xyjClient.mLoginSceneSetting.SelectScene.CamRotX, xyjClient.mLoginSceneSetting.SelectScene.CamRotY, xyjClient.mLoginSceneSetting.SelectScene.CamRotZ);
        }
        GameUIManager.instance.PreDownloadWindow2();
    }

    void UpdateSceneObjs()
    {
        // For each configured object state, a child of the main camera with that name is shown or
        // hidden.
        if (xyjClient.mLoginSceneSetting == null ||　xyjClient.mLoginSceneSetting.SelectScene == null)
        {
            return;
        }

        List<ObjState> states = xyjClient.mLoginSceneSetting.SelectScene.ObjStates;
        if (states == null || Camera.main == null || Camera.main.transform == null)
        {
            return;
        }

        for (int i = 0; i < states.Count; ++i )
        {
            ObjState state = states[i];
            if (state == null)
            {
                continue;
            }
            Transform obj = Camera.main.transform.FindChild(state.ObjName);
            if (obj != null)
            {
                obj.gameObject.SetActive(state.IsActive);
            }
        }
    }

    /// <summary>
    /// Puts the selection on the create slot and sets IsRefreshButton, so Update rebuilds the tabs
    /// as soon as summaries are available.
    /// </summary>
    public void OnShow2()
    {
        UpdateSceneObjs();
        
        AudioListener listener = ObjectCommon.GetChildComponent<AudioListener>(mWindow, "Camera");
        if (listener != null && !listener.enabled)
        {
            listener.enabled = true;
        }
        ///展示创建角色按钮
        mCharacteSelect = mInvalidSlot;
		IsRefreshButton = true;
    }

    /// <summary>
    /// Undoes Awake's subscriptions, destroys the spin helper under the model parent, and writes
    /// the saved radii back before the entities are cleared, because ClearAllCharacter drops them.
    /// </summary>
    public override void OnRemove()
    {
        EasyTouch.On_SlippageStart -= OnEasyTouchDragStart;
        EasyTouch.On_Slippage -= OnEasyTouchDrag;
        EasyTouch.On_SlippageEnd -= OnEasyTouchDragEnd;

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GECharacterSummaryChanged, OnPlayerCreate);

        if (mPlayerParent != null)
        {
            SpinWithMouse spinWithMouse = mPlayerParent.GetComponentInChildren<SpinWithMouse>();            
            if (spinWithMouse != null)
            {
                Destroy(spinWithMouse.gameObject);
            }
        }

        if (mUsers != null)
        {
            int count = mUsers.Length;
            for (int i = 0; i < count; ++i)
            {
                if (mUsers[i] != null)
                {
                    // Uses the GetInstance result without a null check, so every stored entity is
                    // expected to have an instance here.
                    CharacterController controller = mUsers[i].GetInstance().CharacterController;
                    if (controller == null)
                    {
                        continue;
                    }
                    controller.radius = mPlayerContorlRadius[i];
                }
            }
        }
        ClearAllCharacter();
        mWindow = null;
        mPlayerParent = null;
        mUsers = null;
        
    }

	public override void OnClose()
	{
        // Stops any swipe and turns the last shown model back to a fixed 90° yaw.
        mSlippageEnable = false;
        if (mPlayerTran != null)
        {
            mPlayerTran.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
        }
        if (IsEnterGame)
        {
            // Only a READY spawn is handed over: CharacterSpawnManager takes it as the selected
            // spawn, the callback is removed, and, if the model exists, its object is de-linked
            // and the entity's EntitySpawn is nulled so ClearAllCharacter below does not release
            // it.
            if (mCharacteSelect < mMaxCharacter && mCharacteSelect >= 0 && mUsers != null && mUsers[mCharacteSelect] != null)
            {
                PlayerEntity player = mUsers[mCharacteSelect];

                if (player != null && player.EntitySpawn != null && player.EntitySpawn.Status == SpawnData.SpawnStatus.READY)
                {
                    Singleton<CharacterSpawnManager>.GetInstance().SelectObjectSpawn = player.EntitySpawn as PlayerSpawn;
                    Singleton<CharacterSpawnManager>.GetInstance().SelectObjectSpawn.UnRegisterLoadCompleteEvent(OnPlayerSpawnComplete);

                    GameObject go = mUsers[mCharacteSelect].GetInstance().InstanceObject;
                    if (go != null)
                    {
                        GameObject obj = mUsers[mCharacteSelect].GetInstance().UnCast();
                        Singleton<SceneObjManager>.GetInstance().DeLink(obj);
                        mUsers[mCharacteSelect].EntitySpawn = null;
                    }
                }
            }
        }
        ClearAllCharacter();
        if (GameUIManager.instance.IsPanelVisible("PLd_Loading"))
        {
            GameUIManager.instance.ShowWindow("PLd_Loading", false);
        }
        // Clears the audio listener that OnShow2 enabled for this screen.
        NGUITools.SetAudioListener(null);
        GameUIManager.instance.PreDownloadWindow3();
		GameUIManager.instance.HidePreDownLoadWindow();
	}

    private void OnEasyTouchDragStart(Gesture gesture)
    {
        // Swipe rotation starts only when joystick input exists and the touch began outside the
        // UI; otherwise it stays off until the next start.
        if (Singleton<CustomManager>.GetInstance().CustomJoystickInput != null && !Singleton<CustomManager>.GetInstance().CustomJoystickInput.screenPointInUI(gesture.startPosition))
        {
            mSlippageEnable = true;
        }
    }
    private void OnEasyTouchDrag(Gesture gesture)
    {
        if (!mSlippageEnable || mPlayerTran == null)
        {
            return;
        }
        // Each horizontal pixel turns the model by -0.5° about Y; for example, a 40-pixel drag to
        // the right turns it 20° the other way. Multiplying on the left applies the turn in the
        // parent's space.
        mPlayerTran.localRotation = Quaternion.Euler(0.0f, -0.5f * gesture.deltaPosition.x, 0.0f) * mPlayerTran.localRotation;
    }

    private void OnEasyTouchDragEnd(Gesture gesture)
    {
        mSlippageEnable = false;
    }

    /// <summary>
    /// Transform of the model last activated; the swipe handlers and OnClose use it, and it is
    /// never cleared.
    /// </summary>
    private Transform mPlayerTran;
    /// <summary>
    /// Handle for the selection scene being loaded; OnSceneShow ends or releases it and sets it to
    /// null.
    /// </summary>
    private SceneEx mScene;
}
