/*
 * Holds one instance of each game state, keyed by type, and switches between them through
 * SetActiveState, which asks both the current and the target state whether the move is allowed
 * before calling LeaveState and EnterState. OnInit registers the states and subscribes handlers to
 * client events. The handlers set flags on SLGame, and UpdateGameState reads those flags, together
 * with config-ready flags, to move to character select or main game. OnUpdate drives the game
 * client, the event queue, countdowns and the current state every frame until ExitGame sets
 * mIsExit. Non-main clients skip the login UI and create or select a character automatically.
 */
using UnityEngine;
using FenteDex;
using System.Collections.Generic;
using System;
using T3MsgHandle;
using Common;
using System.Text;
using T3StringManager;


public class GameStateManager : Singleton<GameStateManager>
{
    public delegate void OnScenceChange();
    OnScenceChange mOnScenceChange = null;

	/// <summary>
	/// Static, so it is shared across instances; Reset sets it back to false.
	/// </summary>
	public static bool mIsEnter = false;

    // 用户账号密码
    public string mUserAccount;
    public string mUserPassword;

	// 是否已经有角色
	public bool m_bHasChars;
	
    // State Map
    private Dictionary< GameStateType, GameState > m_StateMap = new Dictionary< GameStateType, GameState >();

    // Current State
    private GameState m_CurrentState = null;

    // Loading Scene
    private UILoadSceneEx mLoadSceneEx = null;

	private static System.Random random = new System.Random();

    /// <summary>
    /// Carries the LoginEnd and LoadScene flags set by the event handlers, and the config-ready
    /// flags that UpdateGameState checks alongside them.
    /// </summary>
    public StateLoadGame SLGame = new StateLoadGame();

    public GameStateManager()
    {
        // Dictionary.Add throws ArgumentException on a duplicate key, so calling OnInit a second
        // time on the same instance would throw.
        OnInit();
    }

    public void OnInit()
    {
        // Login state
        m_StateMap.Add( GameStateType.ELogin, new LoginState() );

        // ChrSelect state
        m_StateMap.Add( GameStateType.EChrSelect, new ChrSelectState() );

        // LoadScene state
        m_StateMap.Add( GameStateType.ELoadScene, new LoadSceneState() );

        // MainGame state
        m_StateMap.Add( GameStateType.EMainGame, new MainGameState() );

        // update state
        m_StateMap.Add(GameStateType.EGameUpdate, new UpdateState());


        // event
        //////////////////////////////////////////////////////////////////////////
        RealSingleton< ClientEventManager >.GetInstance().AddProcessFunction(GameEventID.GELoginGameEnd, OnLoginEnd);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESpanningServerReady, OnSpanningServerReady);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enLoadCfgErr, OnLoadError);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUIPromptMsgShow, OnPromptMsgShow);
        
        // Runs after the states and handlers are registered, so every instance starts with cleared
        // SLGame flags and exit flags.
        Reset();
    }

    private void OnLoadError(ClientEvent eve)
    {
        if (null == eve)
             return;

        string errMsg = string.Empty;
        // Each parameter is read only if the event carries enough of them; a missing message stays
        // empty and the quit flag stays false.
        if (eve.GetParametersCout() >= 1)
            eve.GetParameter<string>(ref errMsg, (int)GameEventParamIndex.GE_LoadError_Msg);

        bool quitNow = false;
        if (eve.GetParametersCout() >= 2)
            eve.GetParameter<bool>(ref quitNow, (int)GameEventParamIndex.GE_LoadError_State);

        string msg = errMsg;
        // String.Format throws if the localized template is null or malformed, and the catch then
        // shows the raw error text instead.
        try
        {
            msg = String.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("load_err"), errMsg);
        }
        catch(Exception)
        {
            msg = errMsg;
        }

        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(msg, null, null);
    }

    // A prompt (type, flag, text), posted by MessageCodeMgr for WINTIP texts, the character
    // creation, DebugLog and DungeonManager. Info and unknown ones show in the bulletin board as
    // the message codes' texts do; the others ask in the affirm window, whose OK posts
    // GEPromptOKClicked with the prompt's type (LoginManager goes back to login on FSDisconnect).
    private void OnPromptMsgShow(ClientEvent eve)
    {
        PromptUIType type = PromptUIType.UnKnown;
        string text = string.Empty;
        eve.GetParameter<PromptUIType>(ref type, 0);
        eve.GetParameter<string>(ref text, 2);
        if (type == PromptUIType.Info || type == PromptUIType.UnKnown)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMsgText(text);
            return;
        }

        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(text, delegate
        {
            ClientEvent ok = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPromptOKClicked);
            ok.SetID(GameEventID.GEPromptOKClicked);
            ok.AddParameter(type);
        });
    }

	// Reset
	public void Reset()
	{
		SLGame.Reset();
		
		// Set MainGame Enter and Exit
		mIsEnter = false;
		mIsExit = false;
	}
	

    // Update
    public void OnUpdate(float deltaTime)
    {
        // Once ExitGame has run, nothing below executes, including event processing, until Reset
        // clears the flag.
        if (mIsExit == true)
            return;

		Singleton< GameClient >.GetInstance().UpdateGameClient( deltaTime );

        // Update game state
        if (Time.frameCount % 2 != 0)
        {
            // Only runs on odd frame counts, so flag-driven transitions are checked every other
            // frame, and each call makes at most one transition.
            UpdateGameState();
        }

        // Update event
        RealSingleton< ClientEventManager >.GetInstance().OnUpdate();

        Singleton<CountDownManager>.GetInstance().Update();

        // Update current state
        if ( m_CurrentState != null )
		m_CurrentState.OnUpdate( deltaTime );
    }


    // LateUpdate
    public void OnLateUpdate( float deltaTime )
	{
		// Update current state
		if ( m_CurrentState != null )
			m_CurrentState.OnLateUpdate( deltaTime );
	}


    // Set active state
    public bool SetActiveState( GameStateType type )
    {
        // find old state, first
        // if it exists, leave old state and enter new state
        // if it doesn't exist, enter directly
        if ( m_CurrentState != null )
        {
            // Asking for the state already active returns false without calling LeaveState or
            // EnterState.
            if ( m_CurrentState.GetStateType() == type )
                return ( false );

            GameState NewState = null;
            if ( m_StateMap.TryGetValue( type, out NewState ) )
            {
                // The && short-circuits, so TryEnterState is not asked when the current state
                // refuses to leave; a refusal from either side falls through to return false.
                if ( m_CurrentState.TryLeaveState( NewState ) == true  && NewState.TryEnterState( m_CurrentState ) == true )
                {
                    m_CurrentState.LeaveState( NewState );

                    GameState OldState = m_CurrentState;
                    m_CurrentState = NewState;
                    // EnterState receives the state that was left, kept before m_CurrentState is
                    // reassigned.
                    m_CurrentState.EnterState( OldState );
                    return (true);
                }

            }
            else
            {
                // A type with no registered state, such as EMaxType, leaves the current state with
                // a null target and leaves no state active.
                if(m_CurrentState.TryLeaveState(null) == true)
                {
                    m_CurrentState.LeaveState(null);

                    m_CurrentState = null;
                    return (true);
                }
            }
        }
        else
        {
            GameState NewState = null;
            // With no active state, only a registered type can be entered; any other type returns
            // false.
            if ( m_StateMap.TryGetValue( type, out NewState ) == true )
            {
                if( NewState.TryEnterState( null ) == true )
                {
                    m_CurrentState = NewState;
                    m_CurrentState.EnterState( null );
                    return ( true );
                }
            }
        }

        // Error
        return ( false );
    }
    

    // Get current state
    public GameState GetCurrentState()
    {
        return ( m_CurrentState );
    }

    public GameStateType GetCurrentStateType()
    {
        // EMaxType serves as the "no state" value for callers.
        if(null == m_CurrentState)
            return GameStateType.EMaxType;

        return m_CurrentState.GetStateType();
    }
	
	// Exit game
	public void ExitGame( bool needLogin = false )
	{
        mIsExit = true;
        mExitState = true;
        
        // 清除保存的密码
        if (PlayerPrefs.GetString("T3.SavaPW") == false.ToString())
        {
            // bool.ToString gives "False", so the stored password is cleared only when "T3.SavaPW"
            // was saved as exactly that string.
            PlayerPrefs.SetString("T3.PWD", string.Empty);
        }

		// 主要是为了外网能及时把用户退出，日志中才不会有问题
		Singleton< GameClient >.GetInstance().GetNetManager().DisconnectServer( (int)T3Client_ConnectParams.DisconnectType.eDT_ByhandClose );

		// Memory is freed after the disconnect request has been issued.
		T3MemoryManager.GetInstance().Free();
	}

    /// <summary>
    /// 设置玩家的账号密码
    /// </summary>
    public void SetUserAccount(string account, string password)
    {
        mUserAccount = account;
        mUserPassword = password;
    }

    public string mHttpCheckResult = string.Empty;

    /// <summary>
    /// 登陆成功回调函数
    /// </summary>
    public void OnLoginEnd(ClientEvent eve)
    {
		if (Global.IsMainClient())
		{
            // Reaching login end while already in the main game means the player is returning to
            // login from a scene, so the character at the client's auto-select index is started
            // again.
            if (m_CurrentState.GetStateType() == GameStateType.EMainGame)
			{
                // 角色已经进入场景，只是正常返回登陆
                AutoSelectChar((byte)Singleton<GameClient>.GetInstance().GetAutoSelectIndex());
                return;
            }

            // 检查是否有角色存在
            if (eve.GetParametersCout() == 0)
            {
                // An event with no parameters is taken to mean the account has no characters, so
                // the creation window is shown instead of the selection window.
                m_bHasChars = false;
                GameUIManager.instance.ShowWindow("PCP_CharCreate", true);
                GameUIManager.instance.ShowWindow("PCP_CharSelect", false);
            }
            else
            {
                m_bHasChars = true;
                RealSingleton<ServiceManager>.GetInstance().SaveCharsData();
                GameUIManager.instance.ShowWindow("PCP_CharSelect", true);
                GameUIManager.instance.ShowWindow("PCP_CharCreate", false);
            }
            GameUIManager.instance.ShowWindow("PLo_Login", false);
            // UpdateGameState moves to character select once this flag and ConfigReadyCharSelect
            // are both true.
            SLGame.LoginEnd = true;
            Singleton<LoginManager>.GetInstance().LoginOK();
		}
        else
		{
            // Without UI, a character is created at random when none exist; otherwise the first
            // summary is started.
            if (eve.GetParametersCout() == 0)
            {
                AutoCreateChar();
            }
            else
            {
                AutoSelectChar(0);
            }
		}
    }

    public void AutoCreateChar()
    {
        // Random.Next excludes its upper bound: Sex and Hair are 0 or 1, and CareerClasses is 1 to
        // 3, reused as the race.
        byte Sex = (byte)random.Next(0, 2);
        byte CareerClasses = (byte)random.Next(1, 4);
        byte RaceId = CareerClasses;
        byte Hair = (byte)random.Next(0, 2);

        string sCharName = string.Empty;
        int iRotRandomNum1 = 0;
        // Builds a 14-digit name such as "03918472650019" from the shared static Random.
        for (int iIndex1 = 0; iIndex1 < 14; ++iIndex1)
        {
            iRotRandomNum1 = random.Next(0, 10);
            sCharName += Convert.ToString(iRotRandomNum1);
        }

        CharSummary tempSummary = new CharSummary();
        tempSummary.VisualPropC.Sex = Sex;
        tempSummary.VisualPropB.Role = CareerClasses;
        tempSummary.VisualPropC.Race = RaceId;
        tempSummary.VisualPropC.Hair = Hair;
        tempSummary.Name = sCharName;

        MsgClient.CreateChar(tempSummary);
    }

    public void AutoSelectChar(byte summaryIndex = 0)
    {
        CharSummary tempSummary = Singleton<GameClient>.GetInstance().GetCharSummary(summaryIndex);
        // When no summary exists at that index, no start-play message is sent.
        if (tempSummary != null)
        {
            MsgClient.SendStartPlay(tempSummary.CharacterSlot);
        }
    }

    public bool mExitState = false;


	/// <summary>
	/// 通知可以进入游戏
	/// - 机器人直接进入主游戏
	/// - 已在主游戏中：同一场景则恢复登陆结束流程，否则请求返回登陆
	/// - 其他情况：关闭角色选择和加载界面，进入加载场景状态
	/// </summary>
	/// <param name="eve"></param>
	public void OnServerReady( ClientEvent eve )
	{
		// Robots go straight to the main game with no scene loading or UI changes.
		if(Global.IsRobot())
		{
			SetActiveState( GameStateType.EMainGame );
			return;
		}
        GameStateType cur = m_CurrentState.GetStateType();
        if (cur == GameStateType.EMainGame)
        {
            // In the main game, the same map as before resumes the login-end flow, while a
            // different map requests a return to login.
            if (Singleton<GameClient>.GetInstance().LastMapID == Singleton<GameClient>.GetInstance().MapID)
            {
                ReturnLoginManagerEx.GetInstance().RestartLoginEnd();
            }
            else
            {
                ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
            }
        }
        else
		{
			// Close character selection page
			GameUIManager.instance.ShowWindow( "PCP_CharSelect", false );
			GameUIManager.instance.ShowWindow( "PLd_Loading", false );
			
			// Enter load scene state
			SetActiveState( GameStateType.ELoadScene );
		}
	}

    public void OnSpanningServerReady(ClientEvent eve)
    {
        // Only a change of map triggers a load; mSpanning is static and marks that the load comes
        // from a spanning-server switch.
        if (SceneEx.mCurScendId != Singleton<GameClient>.GetInstance().MapID)
        {
            mSpanning = true;
            SetActiveState(GameStateType.ELoadScene);

            T3MemoryManager.GetInstance().ConnectedInScence(true);
        }
        else
        {
            ReturnLoginManagerEx.GetInstance().RestartLoginEnd();
        }
    }
    /// <summary>
    /// 加载场景完成
    /// </summary>
    public void OnLoadSceneEnd(ClientEvent eve)
    {
        // Only when we are in the load scene state can we accept this event
        if (m_CurrentState.GetStateType() != GameStateType.ELoadScene) return;
        // UpdateGameState moves to the main game once this flag and ConfigReadyEnterMainGame are
        // both true.
        SLGame.LoadScene = true;
    }




	// Check whether the char array is all char or not
	bool IsAllCharE( char[] charArray )
	{
		// Accepts only ASCII A–Z and a–z, so accented or other non-ASCII letters fail; an empty
		// array returns true.
		for ( int count = 0; count < charArray.Length; ++count )
		{
			if ( !( ( ( 'a' <= charArray[count] ) && ( charArray[count] <= 'z' ) ) ||
			        ( ( 'A' <= charArray[count] ) && ( charArray[count] <= 'Z' ) ) ) )
			{
				return ( false );
			}
		}

		return ( true );
	}

    // 发送创建角色
    public void EnterNewChar(CharSummary charSumm)
    {
        // Creation requests are sent only from the character select state; a null summary is
        // ignored.
        if (m_CurrentState.GetStateType() != GameStateType.EChrSelect) return;

        if (charSumm == null)
            return;

        MsgClient.CreateChar(charSumm);
    }

	private bool mIsExit	= false;

    static public bool mSpanning = false;

    public bool ResolveWebRequestResult(string mHttpResult)
    {
        // Stores the result and reports success for any input, including null.
        mHttpCheckResult = mHttpResult;

        return (true);
    }

    public UILoadSceneEx GetLoadingSceneEx()
    {
        return (mLoadSceneEx);
    }
    public void OnSetLoadingScene()
    {
        // The `as` cast yields null if the window is missing or of another type; GetLoadingSceneEx
        // returns null until this has run.
        mLoadSceneEx = GameUIManager.instance.GetWindow("PLS_LoadScene") as UILoadSceneEx;
    }

    // 获取随机名字
    public void GetRandomRoleName(int sex, int count)
    {
        // The client gender is converted to the server's value before the request is sent.
        sex = ConvertGenderToErating(sex);
        MsgClient.GetRandomRoleName(sex, count);
    }
    /// <summary>
    /// 更新后只有ChrSelect和MainGame具有查询服务器属性，对其进行区分
    /// </summary>
    private void UpdateGameState()
    {
        if ( m_CurrentState == null)
            return;

        // The main game is never left from here; only the login and load-scene flags are acted on.
        if ( m_CurrentState.GetStateType() == GameStateType.EMainGame)
            return;

        // Character select is checked before the main game, and each flag is cleared before
        // SetActiveState, so it is consumed even if the transition is refused.
        if (SLGame.LoginEnd && SLGame.ConfigReadyCharSelect)
        {
            SLGame.LoginEnd = false;
            SetActiveState(GameStateType.EChrSelect);
            return;
        }

        if (SLGame.LoadScene && SLGame.ConfigReadyEnterMainGame)
        {
            SLGame.LoadScene = false;
            SetActiveState(GameStateType.EMainGame);
            return;
        }
    }

    /// <summary>
    /// 性别转换函数
    /// </summary>
    public int ConvertGenderToErating(int sex)
    {
        // Maps MALE to BOY and FEMALE to GIRL; any other value becomes 0.
        switch (sex)
        {
            case (int)Gender.MALE:
                {
                    return (int)Sex.BOY;
                }
            case (int)Gender.FEMALE:
                {
                    return (int)Sex.GIRL;
                }
            default:
                {
                    return 0;
                }
        }
    }
    public int ConvertGenderToClient(int sex)
    {
        // The inverse mapping; any value other than BOY or GIRL becomes Gender.NONE, so the two
        // functions round-trip only male and female.
        switch (sex)
        {
            case (int)Sex.BOY:
                {
                    return (int)Gender.MALE;
                }
            case (int)Sex.GIRL:
                {
                    return (int)Gender.FEMALE;
                }
            default:
                {
                    return (int)Gender.NONE;
                }
        }
    }
}
