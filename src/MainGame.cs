/*
 * MainGame drives per-frame game logic as a singleton. OnInit resets the camera and rebinds it to
 * the user entity after a scene change. OnUpdate ticks some managers every frame and others only
 * on even frames or every thirtieth frame, passing them the time gathered since their last call.
 * OnLateUpdate splits its work between odd and even frames. CurTick, OldTick and mUser are shared:
 * OnUpdate sets mUser lazily and hooks AnimitionChanged to it, and both paths use OldTick to space
 * out position sends. Each entry point catches and logs exceptions, so the calls after a failing
 * one are skipped for that frame.
 */
using UnityEngine;
using Common;
using ZenraLix;


public class MainGame : FenteDex.Singleton<MainGame> 
{
	~MainGame()
	{
	}

    /// <summary>
    /// Refreshed from the main camera on every OnCameraInit. When Camera.main is null it keeps
    /// whatever value it had before.
    /// </summary>
    public static CameraState mCameraState = null;

    public void OnInit(bool isFirstEnter)
    {
        try
        {
            OnCameraInit();
            ScriptsLoader.Clear();
            HardWareQuality.SetQualityAll();
            // Entity 0 is only used when it is a UserEntity; with any other entity or none, the
            // camera rebinding is skipped.
            FenteDex.UserEntity user = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetEntity(0) as FenteDex.UserEntity;
            if (user != null)
            {
                // Both branches bind the camera and call ChangedScence the same way. The mSpanning
                // branch also clears the flag so the next init does not see it.
                if (GameStateManager.mSpanning)
                {
                    SmoothCameraAdvanced.Instance.SetCameraTransfom(user.GetInstance().GetTransform());
                    user.ChangedScence();
                    GameStateManager.mSpanning = false;
                }
                else
                {
                    SmoothCameraAdvanced.Instance.SetCameraTransfom(user.GetInstance().GetTransform());
                    user.ChangedScence();
                }
            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.LogError("MainGame Init NullReferenceException:" + ex);
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            Debug.LogError("MainGame Init ArgumentOutOfRangeException:" + ex);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("MainGame Init OtherException:" + ex);
        }
            
    }

    /// <summary>
    /// Clearing mUser makes OnUpdate fetch the user again on a later thirtieth frame and register
    /// AnimitionChanged on it. Zeroing both ticks restarts the position-send spacing.
    /// </summary>
    public void ReturnLogin()
    {
        CurTick         = 0;
        OldTick         = 0;
        mUser           = null;       
    }

    void OnCameraInit()
    {        
        SmoothCameraAdvanced.Instance.OnInit();

        if ( UnityEngine.Camera.main != null)
        {
            // GetComponent returns null when the camera has no CameraState, which leads to the
            // Default sight below.
            mCameraState = UnityEngine.Camera.main.gameObject.GetComponent<CameraState>();

            if (mCameraState != null)
            {
                // Converts the component's value straight to CameraSight, so the two enums must
                // use matching underlying values.
                SmoothCameraAdvanced.Instance.SightType = (SmoothCameraAdvanced.CameraSight)mCameraState.SightType;
            }
            else
            {
                SmoothCameraAdvanced.Instance.SightType = SmoothCameraAdvanced.CameraSight.Default;
            }
        }    
    }
    
	/// <summary>
	/// Runs when the user entity changes animation state, after OnUpdate has registered it. An
	/// unchanged state returns early, so no duplicate move or stop messages are sent.
	/// </summary>
	public void AnimitionChanged(TAnimStateStateId stateFrom, TAnimStateStateId stateTo)
	{
		if (stateFrom == stateTo)
			return;
		
		// Leaving any of the nine attack states or Chongfeng tells PhraseManager that the user's
		// action ended.
		switch (stateFrom)
		{
			case TAnimStateStateId.Attack1:
            case TAnimStateStateId.Attack2:
			case TAnimStateStateId.Attack3:
            case TAnimStateStateId.Attack4:
            case TAnimStateStateId.Attack5:
            case TAnimStateStateId.Attack6:
            case TAnimStateStateId.Attack7:
            case TAnimStateStateId.Attack8:
            case TAnimStateStateId.Attack9:
            case TAnimStateStateId.Chongfeng:
                {
                    FenteDex.Singleton<FenteDex.PhraseManager>.GetInstance().OnUserActionEnd();
                    break;
                }
			default: 
                break;
		}
		
		// Entering a run or walk state sends the position at once, and entering either stand state
		// sends a stop. Both reset OldTick, so the periodic resend in OnUpdate waits a full
		// interval after this send.
		switch (stateTo)
		{
			case TAnimStateStateId.WithWeaponRun:
			case TAnimStateStateId.Run:
			case TAnimStateStateId.Walk:
                mUser.SendNewPos(false);
				OldTick = CurTick;
				break;
			case TAnimStateStateId.Stand:
            case TAnimStateStateId.Stand1:
                mUser.SendMoveStop();
                OldTick = CurTick;
                break;
			default: 
                break;
		}
        // Runs for every real state change, whichever states are involved.
        ChangeGameLogic(stateFrom, stateTo);
	}
	
	/// <summary>
	/// Any animation change during harvesting cancels the harvest. The two states are not checked
	/// here.
	/// </summary>
	public void ChangeGameLogic(TAnimStateStateId stateFrom, TAnimStateStateId stateTo)
	{
        if (FenteDex.Singleton<FenteDex.BattlefieldManager>.GetInstance().HarvestStatus == THarvestStatus.enHarvestingStatus)
        {
            FenteDex.Singleton<FenteDex.BattlefieldManager>.GetInstance().CancelHarvestMaterial();
        }
	}

    /// <summary>
    /// mDoubleDelta sums frame times between even-frame updates. mThirtyDelta sums them between
    /// thirtieth-frame updates, and each is reset after it is passed on.
    /// </summary>
    float mDoubleDelta;
    float mThirtyDelta;
    public void OnUpdate(float deltaTime)
    {
        try
        {
            mDoubleDelta  += deltaTime;
            mThirtyDelta += deltaTime;
            // Taken from the server-synced clock, so OldTick and the send interval are compared in
            // that clock's ticks.
            CurTick = ClientTime.GetInstance().SynServerTick;
            // Passes Unity's Time.deltaTime instead of the deltaTime argument. The two match when
            // the caller forwards Time.deltaTime.
            FenteDex.Singleton<FenteDex.HttpAccessor>.GetInstance().OnUpdate(Time.deltaTime);
            FenteDex.Singleton<FenteDex.XiuxianManager>.GetInstance().OnUpdate();
            FenteDex.Singleton<FenteDex.ShilianRushManager>.GetInstance().OnUpdate();
            FenteDex.Singleton<FenteDex.TitleManager>.GetInstance().OnUpdate();
            FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().UpdateAllEntity(deltaTime);
            FenteDex.Singleton<FenteDex.CallPetManager>.GetInstance().OnUpdate();
            FenteDex.Singleton<FenteDex.BattlefieldManager>.GetInstance().OnUpdate();

            if (mUser != null)
            {
                // For example, with OldTick 1000 and an interval of 200, the check passes once
                // CurTick reaches 1200. OldTick moves forward even when the user is standing, so a
                // fresh interval starts each time.
                uint deltaTime1 = FenteDex.Singleton<FenteDex.DungeonManager>.GetInstance().GetSendPosInterval();
                if (CurTick >= OldTick + deltaTime1)
                {
                    if (mUser.EntityIsMove())
                    {
                        mUser.SendNewPos(true);
                    }

                    OldTick = CurTick;
                }
            }
            FenteDex.Singleton<FenteDex.CustomManager>.GetInstance().OnUpdate();


            if (null != SmoothCameraAdvanced.Instance)
            {
                SmoothCameraAdvanced.Instance.OnUpdate();
            }

            // Runs every second frame with about two frames of time. At an even 60 fps that is
            // roughly 0.033 seconds instead of 0.0167.
            if (Time.frameCount % 2 == 0)
            {
                FenteDex.Singleton<GuideExManager>.GetInstance().OnUpdate(mDoubleDelta);
                FenteDex.Singleton<FenteDex.PhraseManager>.GetInstance().OnUpdate(mDoubleDelta);
                
                FenteDex.Singleton<FenteDex.ShortcutManager>.GetInstance().OnUpdate(mDoubleDelta);
                AIController.GetInstance().OnUpdate(mDoubleDelta);
                FenteDex.Singleton<FenteDex.UserController>.GetInstance().OnUpdate(mDoubleDelta);
                mDoubleDelta = 0;

                // Nested inside the even-frame branch. This still works because every multiple of
                // 30 is even, so these updates run once per 30 frames with mThirtyDelta covering
                // all of them.
                if (Time.frameCount % 30 == 0)
                {
                    FenteDex.Singleton<PvPManager>.GetInstance().OnUpdate(mThirtyDelta);
                    FenteDex.Singleton<RankManager>.GetInstance().Update(mThirtyDelta);
                    AIController.GetInstance().MakeOverGround();

                    FenteDex.Singleton<FenteDex.PetHouseManager>.GetInstance().OnUpdate(mThirtyDelta);
                    FenteDex.Singleton<GroupBuildingManager>.GetInstance().OnUpdate(mThirtyDelta);
                    // Sets up the user and the animation callback only after an entity is
                    // available, retrying every thirtieth frame until one appears.
                    if (mUser == null)
                    {
                        mUser = FenteDex.Singleton<FenteDex.EntityManager>.GetInstance().GetUserEntity();
                        if (mUser != null)
                        {
                            mUser.AddAnimitionChangedDelgate(AnimitionChanged);
                        }
                    }
                    FenteDex.Singleton<FenteDex.PetHouseManager>.Instance.PlayHatchFx(mThirtyDelta);
                    mThirtyDelta = 0;
                }
            }
        }
        catch (System.NullReferenceException ex)
        {
            Debug.LogError("MainGame NullReferenceException:" + ex.ToString());
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            Debug.LogError("MainGame ArgumentOutOfRangeException:" + ex.ToString());
        }
        catch (System.Exception ex)
        {
            Debug.LogError("MainGame OtherException:" + ex.ToString());
        }
    }
    /// <summary>
    /// Flushes DBRoot observer calls first, so the updates after it in this frame see those
    /// changes.
    /// </summary>
    public void OnLateUpdate(float deltaTime)
    {
        try
        {
            FenteDex.RSingleton<DBRoot>.GetInstance().FlushObserversCalls();

            FenteDex.Singleton<FenteDex.ProjectileManager>.GetInstance().Update();

            FenteDex.Singleton<GuideFx>.GetInstance().Update();

            // Odd frames update the UI and scene effects and chat. Even frames update audio,
            // effects, picking and guides, so each group runs every other frame.
            if (Time.frameCount % 2 != 0)
            {
                FenteDex.Singleton<UIFrameFxManager>.GetInstance().OnUpdate();
                FenteDex.Singleton<UIParticleFxManager>.GetInstance().OnUpdate();
                FenteDex.Singleton<SceneFxManager>.GetInstance().OnUpdate();
                 FenteDex.Singleton<FenteDex.ChatManager>.GetInstance().Update();
            }
            else
            {
                // Doubles deltaTime because these managers run only every second frame. This
                // assumes neighbouring frames take about the same time.
                float time_deltaTime = deltaTime * 2;
                 FenteDex.Singleton<AudioManager>.GetInstance().Update(time_deltaTime);
                 FenteDex.Singleton<FxManager>.GetInstance().Update(time_deltaTime);
                                  

                FenteDex.Singleton<PickManager>.GetInstance().OnUpdate();
                FenteDex.Singleton<GuideManager>.GetInstance().Update();
                
            }
            
        }
        catch (System.NullReferenceException ex)
        {
            Debug.LogError("MainGame NullReferenceException:" + ex.ToString());
        }
        catch (System.ArgumentOutOfRangeException ex)
        {
            Debug.LogError("MainGame ArgumentOutOfRangeException:" + ex.ToString());
        }
        catch (System.Exception ex)
        {
            Debug.LogError("MainGame OtherException:" + ex.ToString());
        }
        
    }
	public void OnExit()
    {
        
    }

    #region private
	
    /// <summary>
    /// Null until OnUpdate finds the user entity, and cleared again by ReturnLogin.
    /// </summary>
    private FenteDex.UserEntity    mUser;
    
    /// <summary>
    /// Public, so other code can read the server-synced tick sampled at the start of this frame's
    /// OnUpdate.
    /// </summary>
    public uint         CurTick;
    private uint        OldTick;
    #endregion
}
