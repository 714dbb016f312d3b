/*
 * Runs the client's account flow: it fetches and caches the shard list, builds HTTP login and
 * registration URLs, parses the login reply, and hands the returned cookie and frontend address to
 * GameClient to enter the game service. A login starts from StartLogin, LoginLastUser, AutoLogin
 * or the platform SDK callback. Each path ends in a GET whose reply goes to OnNewLoginResponse,
 * and the result is reported once through the OnLoginEnd delegate, LoginEnd by default, which
 * picks the state to return to. The login fields, the shared string builder and the PlayerPrefs
 * keys T3.USER, T3.PWD, T3.ADDR and T3.SID carry state between these calls and between runs, and
 * Init (run by the constructor) wires the event handlers that Free removes.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

using LitJson;
using Common;

using ZenraLix;
namespace FenteDex
{
    //登陆界面上的服务器地址应该是到http登陆地址的

    class LoginManager : Singleton<LoginManager>
    {
        //用户注册命令行
        public const string T3_REGISTER_ACCOUNT = "{0}?cmd=register&account={1}&passwd={2}&idcard={3}&realname={4}&email={5}";

        /// <summary>
        /// Sent as the device value of the server list query and as the ct value of SDK logins. It
        /// also replaces the escaped system info when the account matches the last one that logged
        /// in.
        /// </summary>
        public const string DEVICE_TYPE = "android";


        public const string TYPE_ANDROID = "android";
        public const string TYPE_IPHONE = "iphone";
        public const string TYPE_IPAD = "ipad";
        public const string TYPE_WP8 = "wp8";
        public const string TYPE_PC = "pc";

        public SrvListSetting DomainSettings = new SrvListSetting();

        /// <summary>
        /// {0} is the host, {1} the app version given by the caller, {2} the cached list version
        /// from ServiceManager, {3} the channel id (empty without ADID config) and {4} DEVICE_TYPE.
        /// </summary>
        public const string T3_SERVER_LIST_ADDRESS = "{0}?cv={1}&lv={2}&chid={3}&device={4}";
        //快速注册
        public const string T3_QUICK_REGISTRE_ACCOUNT = "{0}?cmd=generatePassport&account={1}";

        /// <summary>
        /// Filled positionally by LoginGameNew and SDKLoginFinished. {0} is the host already
        /// expanded through LoginCfg.LoginURL, {4} is the URL-escaped MD5 digest (empty for SDK
        /// logins), {8} and {9} are the two DBXMLManager keys, and {12} receives
        /// DeviceInfo.GetMacAddress().
        /// </summary>
        public const string T3_LOGIN_ADDRESS_NEW = "{0}?cv={1}&lv={2}&user={3}&pwd={4}&shardid={5}&chid={6}&adid={7}&md5key0={8}&md5key1={9}&device={10}&ct={11}&idfa={12}";
        /// <summary>
        /// Appended to the login URL. Password logins pass the game id, token 0 and "lk". SDK
        /// logins pass the real token and SDK version.
        /// </summary>
        public const string T3_JOINT_AUTHEN_PARAM = "&gid={0}&tk={1}&sv={2}";
        /// <summary>
        /// One builder is reused by every URL builder here. Each user sets Length to 0 before
        /// appending, so text left over from an earlier call never leaks into a new URL.
        /// </summary>
        readonly StringBuilderEx mStrBuilder = new StringBuilderEx(512);


        /// <summary>
        /// Shard id as text, copied into {5} of the login URL.
        /// </summary>
        string mShradId = string.Empty;
        protected string mUserAccount = "UnKnownUserAccount";
        protected string mUserId = "UnKnownUserId";
        /// <summary>
        /// Holds the lowercase hex MD5 from EncodePassword, never the typed password. SDK logins
        /// set it to empty.
        /// </summary>
        protected string mPassword = "UnKnownPassword";
        /// <summary>
        /// Fallback request timeout used whenever xyjClient.Setting.NetConfig is null. It is passed
        /// to StartRequestGet in the same unit as the NetConfig timeouts.
        /// </summary>
        const int RequestOutTime = 10000;

        const int MaxAccountCount = 30;

        //重复登陆 连接dijan 被断开
        bool mReconnectInGame = false;

        /// <summary>
        /// Host of the latest password or SDK login, returned by GetServerUrl. It stays null until
        /// one of them runs.
        /// </summary>
        string mLoginHost;
        /// <summary>
        /// Exposed through ISQuickLoginIn. Every login path here sets it to false.
        /// </summary>
        bool mIsQuickLogin = false;

        //是否是切换服务器
        bool mIsChangeServer = false;

        /// <summary>
        /// Handle of the connect countdown started by StartLogin. It is null when nothing is
        /// pending. LoginEnd cancels it, and OnLoginTimeOut nulls it when it fires.
        /// </summary>
        CountDownManager.CountDonwRegisterInfo mConnectTimeOutInfo = null;
        /// <summary>
        /// Subscribes handlers as soon as the singleton is created. Free must be called to detach
        /// them again.
        /// </summary>
        public LoginManager()
        {
            Init();
        }

        public bool IsChangeServer
        {
            get { return mIsChangeServer; }
            set { mIsChangeServer = value; }
        }
        private Common.LoginFrom mLoginFrom;
        public Common.LoginFrom LoginFromWindow
        {
            get { return mLoginFrom; }
            set { mLoginFrom = value; }
        }

        /// <summary>
        /// Latest parsed login reply. It is set to null when parsing throws.
        /// </summary>
        LoginResponse mLoginResponse;
        //For the latest login query
        LoginCookie mLoginCookie;
        /// <summary>
        /// Built from values[0] of a successful reply, or replaced by ReconnectRemoteShard.
        /// </summary>
        public LoginCookie LoginCookie
        {
            get
            {
                return mLoginCookie;
            }
        }

        //Frontend Address
        string mFrontendAddr;
        /// <summary>
        /// Comes from values[1] of a successful reply, or from ReconnectRemoteShard. GameClient
        /// connects to it.
        /// </summary>
        public string FrontendAddr
        {
            get
            {
                return mFrontendAddr;
            }
        }

        //将这次登陆的shardid保存下来
        ushort mLoginShardId;
        /// <summary>
        /// Taken from ServiceManager's active shard when a login succeeds. It is 0 when no active
        /// shard info exists, and the shard id is cast to ushort.
        /// </summary>
        public ushort LoginShardId
        {
            get
            {
                return mLoginShardId;
            }
        }
        /// <summary>
        /// Hooks three client events (prompt OK, FS disconnect, ID-card registration) and the two
        /// GameClient callbacks. Free removes each one with the same delegates.
        /// </summary>
        public void Init()
        {
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPromptOKClicked, OnReConnectServer);
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFSDisconnect, OnFSDisconnectEvent);
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GERegisterIDcard, OnRegisterResponse);
            
            Singleton<GameClient>.GetInstance().SetFSDisconnectCallback(OnFSDisconnect);
            Singleton<GameClient>.GetInstance().SetConnectedFailedCallback(OnConnectedServerFailed);
        }

        /// <summary>
        /// Mirrors Init. Passing null to the GameClient setters clears the disconnect and
        /// connect-failed callbacks.
        /// </summary>
        public void Free()
        {
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPromptOKClicked, OnReConnectServer);
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFSDisconnect, OnFSDisconnectEvent);
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERegisterIDcard, OnRegisterResponse);

            Singleton<GameClient>.GetInstance().SetFSDisconnectCallback(null);
            Singleton<GameClient>.GetInstance().SetConnectedFailedCallback(null);
        }

        #region 和FS 断开连接
        /// <summary>
        /// GameClient calls this on a frontend disconnect. It stops connection checking, then
        /// queues GEFSDisconnect so the UI work runs later in OnFSDisconnectEvent through the event
        /// manager.
        /// </summary>
        public void OnFSDisconnect()
        {
            Debug.LogWarning(" DisConnect to server ");
            Singleton<GameClient>.GetInstance().GetNetManager().SetCheckConnection(false);

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFSDisconnect);
        }



        //[net] disconnect from server
        public void OnFSDisconnectEvent(ClientEvent eve)
        {
            // Hides the Connecting loading window before any dialog appears.
            GameUIManager.instance.ShowLoadingWindow(Common.LoadingWord.Connecting, false);

            //excape dialog
            if(ReturnLoginManagerEx.GetInstance().IsReLoginInScence)
            {
                // A re-login inside a scene is already running, so the drop is treated as that
                // flow's loading timeout and no dialog is shown.
                ReturnLoginManagerEx.GetInstance().OnLoadingTimeOut(null);
                return;
            }

            // Marks the drop as in-game so that a later maintenance reply in OnNewLoginResponse
            // returns to login.
            mReconnectInGame = true;
            // Both the confirm and the cancel callbacks are OnDisconnectServer, so either button
            // leads back to login.
            Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lose_link"),
              OnDisconnectServer, OnDisconnectServer);
        }

        //disconnect from server
        public void OnDisconnectServer()
        {
            // Clears the in-game flag before asking ReturnLoginManagerEx to go back to the login
            // screen.
            mReconnectInGame = false;
            ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
        }

        //reconnect from server
        public void OnReConnectServer(ClientEvent eve)
        {
            // Parameter 0 carries the prompt type. If it is absent the value stays UnKnown, and
            // only an FSDisconnect prompt triggers the return to login.
            PromptUIType uiType = PromptUIType.UnKnown;
            eve.GetParameter<PromptUIType>(ref uiType, 0);

            if (uiType == PromptUIType.FSDisconnect)
            {
                ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
            }
        }

        /// <summary>
        /// GameClient's connect-failed callback. It shows the network-closed message and then goes
        /// through Return2LoginState, which may only show a message if the login panel is already
        /// open.
        /// </summary>
        private void OnConnectedServerFailed()
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_NetworkClosed);
            Return2LoginState();
        }
        #endregion

        //只有在登陆界面选择了服务器才给这个变量赋值
        string mCheckUrl = string.Empty;
        


        /// <summary>
        /// Callback type for login results. It receives the CtlCode that LoginOK or LoginError
        /// reports.
        /// </summary>
        public delegate void VoidDelegate(CtlCode rltCode);
        /// <summary>
        /// One-shot result callback. LoginOK and LoginError invoke it and then clear it, so later
        /// results are dropped until SetLoginEndDelegate is called again.
        /// </summary>
        VoidDelegate OnLoginEnd = null;

        //Normal Login now 
        public void SetLoginEndDelegate(VoidDelegate function)
        {
            OnLoginEnd = function;
        }
        //Remove callback
        public void RemoveLoginEndDelegate()
        {
            OnLoginEnd = null;
        }


        public string GetServerUrl()
        {
            string host = mLoginHost;

            return host;
        }


        #region login to x3a server now
        /// <summary>
        /// Fills mLoginResponse with LitJson. Any parse exception sets it to null and returns
        /// false, so callers must test both the return value and the field.
        /// </summary>
        public bool LoginResponseFromJson(string json)
        {
            try
            {
                mLoginResponse = JsonMapper.ToObject<LoginResponse>(json);
            }
            catch (Exception)
            {
                mLoginResponse = null;
                return false;
            }

            return true;
        }
        //请求平台服列表
        public void RequestServerList(string httpHost,int version)
        {
            // The cached list under "serverlist" is decoded into ServiceManager first, so a list
            // is present even if the host is empty or the request fails.
            string oldListStr = PlayerPrefs.GetString("serverlist");
            if(!string.IsNullOrEmpty(oldListStr))
            {
                RealSingleton<ServiceManager>.GetInstance().DecodeShardsFromJson(oldListStr);
            }

            Debug.Log(httpHost);
            // With no host, the method returns after loading the cache and sends no request.
            if(string.IsNullOrEmpty(httpHost))
            {
                Debug.LogWarning("ip == null");
                return;
            }

            string chid = string.Empty;
            if(xyjClient.mADIDConfg != null)
            {
                chid = xyjClient.mADIDConfg.CHID;
            }
            string checkUrl =string.Format(T3_SERVER_LIST_ADDRESS,httpHost,version,RealSingleton<ServiceManager>.GetInstance().SListVersion,chid,LoginManager.DEVICE_TYPE);
            ClientCommon.Log("serverlis url == " +checkUrl);

            // Uses NetConfig.HttpSvlTimeout when config exists, otherwise RequestOutTime. The
            // reply goes to OnServerListResponse.
            int requestTimeOut = 0;
            if (xyjClient.Setting.NetConfig != null)
            {
                requestTimeOut = xyjClient.Setting.NetConfig.HttpSvlTimeout;
            }
            else
            {
                requestTimeOut = RequestOutTime;
            }
            Singleton<HttpAccessor>.GetInstance().StartRequestGet(checkUrl, OnServerListResponse, requestTimeOut);
        }

        /// <summary>
        /// Fallback chain: a reply that is empty or does not start with '{' is replaced by the
        /// "serverlist" cache. If that is also empty, or decoding fails, the list is loaded through
        /// UpdateTool and handled in OnServerListComplete.
        /// </summary>
        public void OnServerListResponse(string response)
        {
            ClientCommon.Log("OnServerListResponse==++++++++++++++++++++++++++++++++=" + response);
            if (string.IsNullOrEmpty(response) || !response.StartsWith("{"))
            {
                response = PlayerPrefs.GetString("serverlist");
                Debug.LogWarning("response :"+response);

            }
            if(string.IsNullOrEmpty(response))
            {
                UpdateTool.instance.LoadServerList(OnServerListComplete);

            }
            else
            {
                bool b = DecodeShards(response);
                if (!b)
                {
                    UpdateTool.instance.LoadServerList(OnServerListComplete); 
                }
            }
        }

        /// <summary>
        /// Trims anything outside the first '{' and the last '}'. Example: for "xx{\"a\":1}\n" the
        /// first '{' is at 2 and the last '}' is at 8, so lastIndex is 9 and Substring(2, 7)
        /// returns {"a":1}. It returns empty when the text is null or empty, or when the braces
        /// give no positive span.
        /// </summary>
        protected string FormatServerList(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return string.Empty;
            }

            int firstIndex = 0;
            int lastIndex = 0;

            for (int i = 0; i < response.Length; i++)
            {
                if (response[i] == '{')
                {
                    firstIndex = i;
                    break;
                }
            }

            // Counts down from Length and tests i - 1, so lastIndex ends up as the exclusive end
            // just past the '}'.
            for (int i = response.Length; i > 0; i--)
            {
                if (response[i - 1] == '}')
                {
                    lastIndex = i;
                    break;
                }
            }

            // If the text already starts with '{' and ends with '}', it is returned as is without
            // building a substring.
            if (firstIndex == 0 && lastIndex == response.Length)
            {
                return response;
            }

            if (firstIndex >= lastIndex)
            {
                return string.Empty;
            }

            return response.Substring(firstIndex, lastIndex - firstIndex);

        }
        /// <summary>
        /// Trims the text, decodes it into ServiceManager, recomputes the recommended server and
        /// picks the active server. It then raises GEUIUpdateShardList so the UI refreshes. It
        /// returns false only when decoding fails, and in that case nothing else is changed.
        /// </summary>
        private bool DecodeShards(string response)
        {
            ClientCommon.Log("DecodeShards");
            response = FormatServerList(response);
            if (!RealSingleton<ServiceManager>.GetInstance().DecodeShardsFromJson(response))
            {
                Debug.LogWarning("DecodeShardsFromJson error==" + response);
                return false;
            }
            ClientCommon.Log("DecodeShards == " + response);

            //推荐服
            RealSingleton<ServiceManager>.GetInstance().ChangeRecomSrv();
            //选服
            int serverId = PlayerPrefs.GetInt("T3.SERVERID");
            // GetInt returns 0 when T3.SERVERID was never saved, so the first server in the list
            // becomes the active one.
            if (serverId == 0)
            {
                serverId = RealSingleton<ServiceManager>.GetInstance().FirstServerID;
            }
            RealSingleton<ServiceManager>.GetInstance().ActiveServerID = serverId;

            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIUpdateShardList);
            if (e != null)
            {
                ClientCommon.Log("GEUIUpdateShardList == ");
                e.SetID(GameEventID.GEUIUpdateShardList);
            }

            ClientCommon.Log("DecodeShards End");
            return true;
        }


        /// <summary>
        /// Callback for UpdateTool's list load. A WWW error shows a cancel box with the URL and
        /// error and stops. Empty text does nothing, a decode failure shows Err_FetchShardList, and
        /// any exception is logged and shown in the same box.
        /// </summary>
        protected void OnServerListComplete(WWW asset)
        {
            try
            {
                if (!string.IsNullOrEmpty(asset.error))
                {
                    string str = asset.url + " " + asset.error;
                    Debug.LogError("OnServerListCml " + str);
                    SystemMessageBox.ShowCancel("Load ServerList Error", str, "Cancel");

                    return;
                }

                if (!string.IsNullOrEmpty(asset.text))
                {
                    bool b1s = DecodeShards(asset.text);
                    if (!b1s)
                    {
                        ClientCommon.Log("DecodeShards " + b1s);
                        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_FetchShardList);
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.ToString());
                SystemMessageBox.ShowCancel("Load ServerList Error", ex.ToString(), "Cancel");

            }

        }
        #endregion

        #region login to aws server now

        public void StartLoadGame()
        {

        }



        /// <summary>
        /// Returns MD5 of the UTF-8 bytes of lowercase(account) + " " + password as 32 lowercase
        /// hex characters. BitConverter gives hyphenated uppercase pairs, for example bytes
        /// 0x0A,0xFF become "0A-FF", then "0a-ff", then "0aff". The account is case-insensitive
        /// here and the password is not.
        /// </summary>
        public string EncodePassword(string userAccount, string userPassword)
        {
            //md5(小写(帐号)+" "+密码)
            string loargeUserAccount = userAccount.ToLower();
            string str = loargeUserAccount + " " + userPassword;

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hashedDataBytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(str));
            string md5Str = BitConverter.ToString(hashedDataBytes);
            md5Str = md5Str.ToLower();
            md5Str = md5Str.Replace("-", string.Empty);
            return md5Str;
        }
        /// <summary>
        /// Password login: it returns silently on an empty account, password or host, without
        /// calling OnLoginEnd. Otherwise it stores the account, hash, host and shard, builds the
        /// login URL and sends it. The reply is handled by OnNewLoginResponse.
        /// </summary>
        public void LoginGameNew(string userAccount, string userPassword, string loginHost,string sharId)
        {
            if (string.IsNullOrEmpty(userAccount))
            {
                Debug.LogWarning("no UserAccoun");
                return;
            }

            if (string.IsNullOrEmpty(userPassword))
            {
                return;
            }

            if (string.IsNullOrEmpty(loginHost))
            {
                return;
            }

            mIsQuickLogin = false;
            mLoginHost = loginHost;

            mShradId = sharId;
            //用户帐号

            mUserAccount = userAccount;

            //对密码做一个是用MD5
            string encodePassword = EncodePassword(userAccount, userPassword);
            mPassword = encodePassword;

            // T3.USER.LAST is written by OnNewLoginResponse. When the same account logs in again,
            // only DEVICE_TYPE is sent instead of the full escaped system info.
            string userInfo = null;
            if (PlayerPrefs.HasKey("T3.USER.LAST") && PlayerPrefs.GetString("T3.USER.LAST").Equals(mUserAccount))
            {
                userInfo = DEVICE_TYPE;
            }
            else
            {
                userInfo = WWW.EscapeURL(DeviceInfo.GetSystemInfo());
            }
            string clientType = DeviceInfo.clientType;
            string adid = string.Empty;
            if (xyjClient.mADIDConfg != null)
            {
                 adid = xyjClient.GetInstance().GetADID();
            }
            string userAccountEscape = WWW.EscapeURL(userAccount);
            string passwordEncode = WWW.EscapeURL(encodePassword);
            string adidEscape = WWW.EscapeURL(adid);
            int srvVersion = RealSingleton<ServiceManager>.GetInstance().SListVersion;
            int appVersion = xyjClient.mResVersion.AppVersionInt;
            string chid = string.Empty;
            if (xyjClient.mADIDConfg != null)
            {
                chid = xyjClient.mADIDConfg.CHID;
            }
            // Reads the first two entries of DBXMLManager.md5key, so that array must hold at least
            // two values before any login.
            ulong md5key0 = RealSingleton<DBXMLManager>.GetInstance().md5key[0];
            ulong md5key1 = RealSingleton<DBXMLManager>.GetInstance().md5key[1];
            mStrBuilder.Length = 0;
            // LoginCfg.LoginURL is a format string with the host at {0}, and its result becomes
            // {0} of T3_LOGIN_ADDRESS_NEW.
            mStrBuilder.AppendFormat(xyjClient.LoginCfg.LoginURL,loginHost);
            mCheckUrl = string.Format(T3_LOGIN_ADDRESS_NEW,
                mStrBuilder.ToString(),
                appVersion,
                srvVersion,
                userAccountEscape,
                passwordEncode,
                mShradId,
                chid,
                adidEscape,
                md5key0, md5key1, userInfo, clientType,DeviceInfo.GetMacAddress());

            mStrBuilder.Length = 0;
			// The password path has no SDK token, so it sends 0 as the token and "lk" as the
			// version.
			mStrBuilder.AppendFormat(T3_JOINT_AUTHEN_PARAM, PlatformManger.instance.TrueGameId, 0,"lk");
            mCheckUrl += mStrBuilder.ToString();
            if (Debug.isDebugBuild)
            {
                ClientCommon.Log("mCheckUrl===========" + mCheckUrl);
            }
            int requestTimeOut = 0;
            if (xyjClient.Setting.NetConfig != null)
            {
                requestTimeOut = xyjClient.Setting.NetConfig.HttpLoginTimeout;
            }
            else
            {
                requestTimeOut = RequestOutTime;
            }
            // triggerBusyEvent is false, and only the main client shows the Connecting window
            // while the request is in flight.
            Singleton<HttpAccessor>.GetInstance().StartRequestGet(mCheckUrl,
                OnNewLoginResponse,
                requestTimeOut,
                triggerBusyEvent: false);

            if (Global.IsMainClient())
            {
                GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
            }

        }
        /// <summary>
        /// Logs in with the saved credentials: it decrypts T3.PWD, validates the account and
        /// password, records them in GameStateManager and sets LoginEnd as the result callback.
        /// After sending the request it (re)starts the connect countdown.
        /// </summary>
        public void StartLogin()
        {
            mReconnectInGame = false;

            //不能再连接的时候变帐号密码
            string userAccount = PlayerPrefs.GetString("T3.USER");
            string strPasswd = PlayerPrefs.GetString("T3.PWD");
            string password = DES.DecryptDES(strPasswd);

            string loginHost = PlayerPrefs.GetString("T3.ADDR");
            string sharId = PlayerPrefs.GetInt("T3.SID").ToString();
            if (!Singleton<AccountManager>.GetInstance().IsAccountValid(userAccount))
            {
                return;
            }
            if (!Singleton<AccountManager>.GetInstance().IsPasswdValid(password))
            {
                return;
            }

            // The saved T3.ADDR host becomes the login host.
            string Address = loginHost;

            Singleton<GameStateManager>.GetInstance().SetUserAccount(userAccount, password);



            LoginFromWindow = LoginFrom.LoginWindow;
            // The no-network check runs only when NetConfig enables ReportSendError. It stops
            // before any request or countdown is started.
            if (xyjClient.Setting.NetConfig != null
                && xyjClient.Setting.NetConfig.ReportSendError
                && DeviceInfo.netWork == "None")
            {
                ClientCommon.Log("NetWork UnReachabel!!!");
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_NetworkClosed);
                return;
            }
            SetLoginEndDelegate(LoginEnd);
            LoginGameNew(userAccount, password, Address,sharId);

            // Cancels any countdown from an earlier attempt, so only one timeout is pending at a
            // time.
            if (mConnectTimeOutInfo != null)
            {
                Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mConnectTimeOutInfo);
            }

            // Counts ConnectTimeout in seconds on game client time and calls OnLoginTimeOut when
            // it expires.
            mConnectTimeOutInfo = Singleton<CountDownManager>.GetInstance().RegisterCountDown(
                    xyjClient.Setting.ConnectTimeout,
                    null,
                    OnLoginTimeOut,
                    CountDownManager.TimeChangeType.Second,
                    0,
                    CountDownManager.TimeType.GameClientTime);
        }

        /// <summary>
        /// Nulls the handle first so that a later LoginEnd does not try to cancel a countdown that
        /// has already finished. It only shows the timeout message and changes no state.
        /// </summary>
        private void OnLoginTimeOut()
        {
            mConnectTimeOutInfo = null;
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_HttpRequestTimeout);
        }

        //Robot login test code
        public void AutoLogin()
        {
            // Does nothing outside robot clients.
            if (!Global.IsRobot())
            {
                return;
            }
            // Each robot gets its own account from its index, for example g_index 7 gives
            // "cs1507". Address and shard come from the same PlayerPrefs keys as StartLogin.
            string userAccount = "cs" + (1500 + Global.g_index);
            string Password = "123456";

            string Address = PlayerPrefs.GetString("T3.ADDR");
            string shardid = PlayerPrefs.GetInt("T3.SID").ToString();
            LoginGameNew(userAccount, Password, Address,shardid);
        }

        /// <summary>
        /// Default OnLoginEnd. It always cancels the connect countdown. Undefine shows the
        /// network-closed message and returns to login, LoginGame leaves the game entry running,
        /// UpdateSrvList goes to the update state, and any other code returns to login.
        /// </summary>
        public void LoginEnd(CtlCode code)
        {
            mReconnectInGame = false;

            if (mConnectTimeOutInfo != null)
            {
                Singleton<CountDownManager>.GetInstance().CancleCountDown(ref mConnectTimeOutInfo);
                mConnectTimeOutInfo = null;
            }
            switch (code)
            {
                case CtlCode.Undefine:
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_NetworkClosed);
                    Return2LoginState();
                    break;
                case CtlCode.LoginGame:
                    break;
                case CtlCode.UpdateSrvList:
                    Return2UpdateState();
                    break;
                default:
                    Return2LoginState();
                    break;
            }
        }
        #endregion

        #region 快速注册账户
        //请求快速注册账户
        public void QuickLogin(string loginAddress)
        {
            // Requests a generated account. The account placeholder is filled with an empty
            // string, and the reply goes to OnQuickLoginResponse with the Connecting window shown.
            if (string.IsNullOrEmpty(loginAddress))
            {
                Debug.LogWarning("QuickLogin loginAddress == null");
                return;
            }

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(xyjClient.LoginCfg.QuickRegisterURL, loginAddress);
            string requestUrl = string.Format(T3_QUICK_REGISTRE_ACCOUNT, mStrBuilder.ToString(), string.Empty);
            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("QuickLogin checkUrl================" + requestUrl);
            }
            int requestTimeOut = 0;
            if (xyjClient.Setting.NetConfig != null)
            {
                requestTimeOut = xyjClient.Setting.NetConfig.HttpLoginTimeout;
            }
            else
            {
                requestTimeOut = RequestOutTime;
            }
            Singleton<HttpAccessor>.GetInstance().StartRequestGet(requestUrl, OnQuickLoginResponse, requestTimeOut, false);

            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
        }
        //请求快速登陆账户
        void OnQuickLoginResponse(string response)
        {
            // Hides the loading window first, so every exit path leaves it closed.
            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);

            if (Debug.isDebugBuild)
            {
                Debug.LogWarning("OnQuickLoginResponse================" + response);
            }

            // An empty reply means nothing came back, so the generic login-failed message is
            // shown.
            if (string.IsNullOrEmpty(response))
            {
                ClientCommon.Log("respose is NULL");
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_LoginFailed);
                return;
            }
            CGeneratePassportResult result = null;
            try
            {
                // A parse exception is swallowed and leaves result null. The check below then
                // sends the raw text to ResponseErrorReport.
                result = JsonMapper.ToObject<CGeneratePassportResult>(response);
            }
            catch (Exception)
            {
            }
            if (result == null || string.IsNullOrEmpty(result.UserName) || string.IsNullOrEmpty(result.Password))
            {
                ResponseErrorReport(response);
                return;
            }

            // An IsSuccess of 0 ends the flow without a message.
            if (result.IsSuccess == 0)
            {
                return;
            }
            string loginAddress = RealSingleton<ServiceManager>.GetInstance().ActiveLoginAddr;

            if (string.IsNullOrEmpty(loginAddress))
            {
                Debug.LogWarning("loginAddress == null");
                return;
            }

            
            // Saves the generated credentials under their own keys, with the password
            // DES-encrypted, plus the active address and shard. Then it raises GEQUICKREGISTER for
            // the listeners that continue the flow.
            PlayerPrefs.SetString("T3.QUICKUSER", result.UserName);
            string pwd = DES.EncryptDES(result.Password);
            PlayerPrefs.SetString("T3.QUICKPWD",pwd);

            PlayerPrefs.SetString("T3.ADDR", loginAddress);
            PlayerPrefs.SetInt("T3.SID", RealSingleton<ServiceManager>.GetInstance().ActiveShardID);
            PlayerPrefs.Save();

            RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEQUICKREGISTER);
        }
        #endregion


        /// <summary>
        /// Picks the login route. It returns false only when there is no active login address,
        /// after reporting Undefine through LoginError. A channel that is not an LK user goes
        /// through the SDK, quickLoginGame triggers QuickLogin, and otherwise the saved credentials
        /// are used.
        /// </summary>
        public bool LoginLastUser(LoginFrom from,bool quickLoginGame = false)
        {
            string loginAddress = RealSingleton<ServiceManager>.GetInstance().ActiveLoginAddr;
            if (string.IsNullOrEmpty(loginAddress))
            {
                Debug.LogWarning("loginAddress == null");
                LoginError(CtlCode.Undefine);
                return false;
            }
            if(!xyjClient.mADIDConfg.LKUser)
            {
                Singleton<LoginManager>.GetInstance().LoginFromWindow = from;
                LoginUseSDK();
                return true;
            }
            if (quickLoginGame)
            {
                Singleton<LoginManager>.GetInstance().QuickLogin(loginAddress);
                return true;
            }
            //通过上次登陆的账户在登陆（可能是快速登陆，也可能是注册登陆）
            Singleton<HttpAccessor>.GetInstance().Reset();
            //不能再连接的时候变帐号密码
            string userAccount = PlayerPrefs.GetString("T3.USER");
            string strPasswd = PlayerPrefs.GetString("T3.PWD");
            string password = DES.DecryptDES(strPasswd);

            string Address = PlayerPrefs.GetString("T3.ADDR");
            string shardid = PlayerPrefs.GetInt("T3.SID").ToString();

            // GetInt(...).ToString() is never empty (a missing key gives "0"), so in practice only
            // the account, password and address can block the login. If any is empty no request is
            // sent, yet the method still returns true.
            if (!string.IsNullOrEmpty(userAccount) &&
            !string.IsNullOrEmpty(password) &&
                !string.IsNullOrEmpty(Address) &&
                !string.IsNullOrEmpty(shardid))
            {
                Singleton<LoginManager>.GetInstance().LoginFromWindow = from;
                Singleton<LoginManager>.GetInstance().LoginGameNew(userAccount, password, Address, shardid);
            }

            return true;
        }


        /// <summary>
        /// Handles every login reply. After any parse failure it hides the loading panel and
        /// reports Undefine. On success it records the last account, then branches on ret_code and
        /// ctl_code.
        /// </summary>
        void OnNewLoginResponse(string response)
        {
            GameUIManager.instance.ShowWindow("PLd_Loading", false);

            if (!LoginResponseFromJson(response))
            {
                LoginError(CtlCode.Undefine);
                return;
            }

            if (mLoginResponse == null)
            {
                LoginError(CtlCode.Undefine);
                return;
            }

            // Written before ret_code is checked, so a rejected attempt also becomes the last
            // account, but only on the main client.
            if (Global.IsMainClient())
            {
                PlayerPrefs.SetString("T3.USER.LAST", mUserAccount);
                PlayerPrefs.Save();
            }

            // A ret_code of 1 means the server accepted the request, and ctl_code then says what
            // to do next.
            if (mLoginResponse.ret_code == 1)
            {
                CtlCode retCode = (CtlCode)mLoginResponse.ctl_code;

                switch (retCode)
                {
                    case CtlCode.Undefine:
                        LoginError(CtlCode.Undefine);
                        break;
                    case CtlCode.LoginGame:
                        if (mLoginResponse.values == null)
                        {
                            LoginError(CtlCode.Undefine);
                            return;
                        }
                        // values must hold at least two entries: [0] is the cookie text and [1] is
                        // the frontend address.
                        int count = mLoginResponse.values.Count;
                        if (count < 2)
                        {
                            LoginError(CtlCode.Undefine);
                            return;
                        }
                        GameUIManager.instance.ShowWindow("PLd_Loading", false);
                        mLoginCookie = new LoginCookie(mLoginResponse.values[0]);
                        mFrontendAddr = mLoginResponse.values[1];

                        mUserId = mLoginCookie.UserID.ToString();

                        ServiceManager.ShardInfo shardInfo = RealSingleton<ServiceManager>.GetInstance().GetActiveShardInfo();
                        mLoginShardId = 0;
                        if (shardInfo != null)
                        {
                            mLoginShardId = (ushort)shardInfo.srd_id;
                        }

                        // The message tables are loaded from ScriptsLoader.mMsgBin before
                        // connecting. The false flag marks a normal entry, while
                        // ReconnectRemoteShard passes true.
                        Singleton<GameClient>.GetInstance().InitMsg(ScriptsLoader.mMsgBin);

                        if (Debug.isDebugBuild)
                        {
                            ClientCommon.Log("Try connect game server >> " + mFrontendAddr);
                        }
                        Singleton<GameClient>.GetInstance().BeginEnterGameService(mFrontendAddr,false);
                        if (Global.IsMainClient())
                        {
                            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
                        }
                        // events[0], when non-empty, replaces the account name in memory and in
                        // T3.USER and T3.USER.LAST. events[1] is optional and defaults to empty.
                        // Both go to SDKSetAuth with the second one first.
                        if (mLoginResponse.events != null && mLoginResponse.events.Count > 0)
                        {
                            string events = mLoginResponse.events[0];
                            if (!string.IsNullOrEmpty(events))
                            {
                                Singleton<LoginManager>.GetInstance().UserAccount = events;
                                PlayerPrefs.SetString("T3.USER.LAST", events);
                                PlayerPrefs.SetString("T3.USER", events);
                                PlayerPrefs.Save();
                            }
                            else
                            {
                                Debug.Log("evets0:" + events);
                            }
                            string events2 = string.Empty;
                            if (mLoginResponse.events.Count > 1)
                            {
                                events2 = mLoginResponse.events[1];
                            }
                            PlatformManger.instance.SDKSetAuth(events2,events);
                        }
                        break;
                    // Passed on as UpdateSrvList, so LoginEnd goes to Return2UpdateState.
                    case CtlCode.UpdateSrvList:
                        LoginError(CtlCode.UpdateSrvList);
                        break;
                    default:
                        LoginError(CtlCode.Undefine);
                        return;
                        
                }
            }
            else
            {

                // In the login state, a maintenance or channel-ban code does not invoke
                // OnLoginEnd. It returns to login after an in-game drop, or otherwise opens the
                // service bulletin panel.
                if (Singleton<GameStateManager>.GetInstance().GetCurrentStateType() == GameStateType.ELogin
                    && (mLoginResponse.ret_code == (int)ErrorCodeForUpdate.Maintainning ||
                    mLoginResponse.ret_code == (int)ErrorCodeForUpdate.ChannelBan))
                {
                    if (mReconnectInGame)
                    {

                        ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
                        mReconnectInGame = false;
                    }
                    else
                    {
                        GameUIManager.instance.ShowWindow("PSB_ServiceBulletins", true);

                    }


                }
                else
                {
                    //弹提示
                    LoginError(CtlCode.Undefine);
                    Debug.LogWarning("mLoginResponse.ret_code====== " + mLoginResponse.ret_code);
                    // Every other failure reports Undefine and then shows ret_code as a message
                    // key.
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(mLoginResponse.ret_code.ToString());

                }
            }
        }

        /// <summary>
        /// Reports LoginGame once and clears the delegate. LoginEnd only cancels the countdown for
        /// that code.
        /// </summary>
        public void LoginOK()
        {
            if (OnLoginEnd != null)
            {
                OnLoginEnd(CtlCode.LoginGame);
                SetLoginEndDelegate(null);
            }
        }
        /// <summary>
        /// Clears the in-game drop flag, then reports errCode once through OnLoginEnd and clears
        /// it. Nothing happens if no delegate is set.
        /// </summary>
        void LoginError(CtlCode errCode)
        {
            mReconnectInGame = false;
            if (OnLoginEnd != null)
            {
                OnLoginEnd(errCode);
                SetLoginEndDelegate(null);
            }
        }

        /// <summary>
        /// If the login panel already exists, only the connect-failed message is shown. Otherwise
        /// ReturnLoginManagerEx performs the return.
        /// </summary>
        public void Return2LoginState()
        {
            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);

            // 如果登录界面已经显示，就只提示连接失败，不再返回登录界面。
            GameUIPanelBase loginPanel = GameUIManager.instance.GetWindow("PLo_Login");
            if (null != loginPanel)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_ConnectGameServer);
                return;
            }
            ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
        }
        /// <summary>
        /// Order matters: it clears the new-player flag, hides loading, removes the pending loading
        /// timeout, closes the connection with RetToUpdate, and only then switches to the update
        /// state.
        /// </summary>
        public void Return2UpdateState()
        {
            //This will by pass the state reset operation
            Singleton<GameClient>.GetInstance().mIsNewPlayer = false;

            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);

            if (ReturnLoginManagerEx.GetInstance() != null)
            {
                ReturnLoginManagerEx.GetInstance().RemoveLoadingTimeOutEvent();
            }


            //Close network connection first
            Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer((int)NetManager.DisconnectType.RetToUpdate);
            Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.EGameUpdate);
        }

        /// <summary>
        /// Moves to another shard without a new HTTP login. It disconnects first, adopts the given
        /// cookie and address, re-derives the user id and enters with the reconnect flag true under
        /// the Loading word.
        /// </summary>
        public void ReconnectRemoteShard(LoginCookie cookie, string frontendAddr)
        {
            Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer((int)NetManager.DisconnectType.ReconnectRemoteShard);

            mLoginCookie = cookie;
            mFrontendAddr = frontendAddr;

            mUserId = mLoginCookie.UserID.ToString();
            Singleton<GameClient>.GetInstance().BeginEnterGameService(mFrontendAddr,true);
            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Loading, true);
        }

        /// <summary>
        /// Also written by OnNewLoginResponse when the server returns a replacement account name.
        /// </summary>
        public string UserAccount
        {
            get { return mUserAccount; }
            set { mUserAccount = value; }
        }

        public string UserId
        {
            get { return mUserId; }
        }

        public string Password
        {
            get { return mPassword; }
        }

        public bool ISQuickLoginIn
        {
            get { return mIsQuickLogin; }
        }



        #region 注册
        //客户端发送的注册数据，每次注册密码都用MD5加密，方法是 帐号+空格+原文
        public void OnRegisterResponse(string loginHost, string account, string passwd)
        {

            if(string.IsNullOrEmpty(account) || string.IsNullOrEmpty(passwd ))
            {
                Debug.LogWarning("account or passwd is null");
                return;
            }

            string pwdMd5 = EncodePassword(account, passwd);

            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(xyjClient.LoginCfg.RegisterURL, loginHost);
            string checkUrl = string.Format(T3_REGISTER_ACCOUNT,
                                    mStrBuilder.ToString(), 
                                    WWW.EscapeURL(account), 
                                    WWW.EscapeURL(pwdMd5), 
                                    WWW.EscapeURL(string.Empty),
                                    WWW.EscapeURL(string.Empty), 
                                    WWW.EscapeURL(string.Empty));
            int requestTimeOut = 0;
            if (xyjClient.Setting.NetConfig != null)
            {
                requestTimeOut = xyjClient.Setting.NetConfig.HttpCheckTimeout;
            }
            else
            {
                requestTimeOut = RequestOutTime;
            }
            Singleton<HttpAccessor>.GetInstance().StartRequestGet(checkUrl, OnRegisterResult, requestTimeOut, triggerBusyEvent: false);
        }

        //客户端发送的注册数据
        public void OnRegisterResponse(ClientEvent eve)
        {
            // Runs only when the event has exactly four string parameters in the order account,
            // password, real name, ID card. All four must be non-empty.
            if (eve.GetParametersCout() == 4)
            {
                string account = string.Empty;
                string passwd = string.Empty;
                string realname = string.Empty;
                string idcard = string.Empty;

                eve.GetParameter<string>(ref account, 0);
                eve.GetParameter<string>(ref passwd, 1);

                eve.GetParameter<string>(ref realname, 2);
                eve.GetParameter<string>(ref idcard, 3);

                if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(passwd) || string.IsNullOrEmpty(realname) || string.IsNullOrEmpty(idcard))
                {
                    Debug.LogWarning("account or passwd or realname or idcard is null");
                    return;
                }


                string pwdMd5 = EncodePassword(account, passwd);

                mStrBuilder.Length = 0;
                // The host comes from the active login address, and the ID card and real name fill
                // {3} and {4} of the template.
                mStrBuilder.AppendFormat(xyjClient.LoginCfg.RegisterURL, RealSingleton<ServiceManager>.GetInstance().ActiveLoginAddr);
                string checkUrl = string.Format(T3_REGISTER_ACCOUNT,
                                        mStrBuilder.ToString(),
                                        WWW.EscapeURL(account), 
                                        WWW.EscapeURL(pwdMd5),
                                        WWW.EscapeURL(idcard),
                                        WWW.EscapeURL(realname), 
                                        WWW.EscapeURL(string.Empty));

                int requestTimeOut = 0;
                if (xyjClient.Setting.NetConfig != null)
                {
                    requestTimeOut = xyjClient.Setting.NetConfig.HttpCheckTimeout;
                }
                else
                {
                    requestTimeOut = RequestOutTime;
                }
                Singleton<HttpAccessor>.GetInstance().StartRequestGet(checkUrl, OnRegisterResult, requestTimeOut, triggerBusyEvent: false);

                GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
            }
        }


        /// <summary>
        /// Only the exact text "1" counts as success: it raises GELogonSuccess, shows the success
        /// message and reports the SDK goal. Any other non-empty reply is shown as a message key.
        /// </summary>
        public void OnRegisterResult(string respose)
        {
            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, false);

            if (string.IsNullOrEmpty(respose))
            {
                Debug.LogWarning("respose is NULL");
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_RegisterAccountFaild);
                
            }
            else if ("1" == respose)
            {
                RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GELogonSuccess);
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Info_RegisterAccountSuccess);
                PlatformManger.instance.SDKReportCustomGoal();
            }
            else
            {
                Debug.LogWarning("register account error: " + respose);
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(respose);
            }
            
        }

        /// <summary>
        /// Returns false only for null and never shows anything in that case. Text containing
        /// "[error]" shows the timeout message when it also mentions "timeout", the raw text in
        /// debug builds, or a generic no-response message otherwise. Text without "[error]" is
        /// shown as a message key, and every non-null reply is logged.
        /// </summary>
        public bool ResponseErrorReport(string response)
        {
            if (response == null)
            {
                return false;
            }

            if (response.Contains("[error]"))
            {
                if (response.Contains("timeout"))
                {
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_HttpRequestTimeout);
                }
                else if (Debug.isDebugBuild)
                {
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response);
                }
                else
                {
                    RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(MsgCode.Err_HttpNoResponse);
                }
            }
            else
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response);
            }
            Debug.LogWarning("[Http Error] "+ response);
             
             return true;
        }
        #endregion


        /// <summary>
        /// SDK login callback. It unregisters itself first, so it runs once per SDKLogin. It is
        /// ignored while the loading panel is visible, otherwise it saves the user, token, address
        /// and shard and sends the login with an empty password hash.
        /// </summary>
        private void SDKLoginFinished(string userName, string token,string sdkVersion,string unixTime)
        {
            PlatformManger.instance.RemoveLoginFinishDelegate();
            if (GameUIManager.instance.IsPanelVisible("PLd_Loading") )
            {
                return;
            }
            string loginAddress = RealSingleton<ServiceManager>.GetInstance().ActiveLoginAddr;

            if (string.IsNullOrEmpty(loginAddress))
            {
                Debug.LogWarning("loginAddress == null");
                return;
            }

            PlayerPrefs.SetString("T3.USER", userName);
            PlayerPrefs.SetString("T3.TOKEN", token);

            PlayerPrefs.SetString("T3.ADDR", loginAddress);
            PlayerPrefs.SetInt("T3.SID", RealSingleton<ServiceManager>.GetInstance().ActiveShardID);
            PlayerPrefs.Save();


            mIsQuickLogin = false;
            mUserAccount = userName;
            mLoginHost = loginAddress;

            mShradId = RealSingleton<ServiceManager>.GetInstance().ActiveShardID.ToString();
            mPassword = string.Empty;

            string userInfo = null;
            if (PlayerPrefs.HasKey("T3.USER.LAST") && PlayerPrefs.GetString("T3.USER.LAST").Equals(mUserAccount))
            {
                userInfo = DEVICE_TYPE;
            }
            else
            {
                userInfo = WWW.EscapeURL(DeviceInfo.GetSystemInfo());
            }
            string adid = string.Empty;
            if (xyjClient.mADIDConfg != null)
            {
                adid = xyjClient.GetInstance().GetADID();
            }
            string userAccountEscape = WWW.EscapeURL(userName);
            string passwordEncode = WWW.EscapeURL(mPassword);
            string adidEscape = WWW.EscapeURL(adid);
            int srvVersion = RealSingleton<ServiceManager>.GetInstance().SListVersion;
            int appVersion = xyjClient.mResVersion.AppVersionInt;
            string chid = string.Empty;
            if (xyjClient.mADIDConfg != null)
            {
                chid = xyjClient.mADIDConfg.CHID;
            }
            ulong md5key0 = RealSingleton<DBXMLManager>.GetInstance().md5key[0];
            ulong md5key1 = RealSingleton<DBXMLManager>.GetInstance().md5key[1];
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(xyjClient.LoginCfg.LoginURL, mLoginHost);
            mCheckUrl = string.Format(T3_LOGIN_ADDRESS_NEW,
                mStrBuilder.ToString(),
                appVersion,
                srvVersion,
                userAccountEscape,
                passwordEncode,
                mShradId,
                chid,
                adidEscape,
                md5key0, md5key1, userInfo, DEVICE_TYPE,DeviceInfo.GetMacAddress());

            mStrBuilder.Length = 0;
            // Unlike the password path, the SDK token and version fill the joint authentication
            // fields.
            mStrBuilder.AppendFormat(T3_JOINT_AUTHEN_PARAM, PlatformManger.instance.TrueGameId, token, sdkVersion);
            mCheckUrl += mStrBuilder.ToString();


            ClientCommon.Log("SDKLoginFinished===========" + userAccountEscape);
            int requestTimeOut = 0;
            if (xyjClient.Setting.NetConfig != null)
            {
                requestTimeOut = xyjClient.Setting.NetConfig.HttpLoginTimeout;
            }
            else
            {
                requestTimeOut = RequestOutTime;
            }
            Singleton<HttpAccessor>.GetInstance().StartRequestGet(mCheckUrl,
                    OnNewLoginResponse,
                    requestTimeOut,
                    triggerBusyEvent: false);

            GameUIManager.instance.ShowLoadingWindow(LoadingWord.Connecting, true);
        }

        /// <summary>
        /// User-started SDK login: it clears the drop flag, marks the login window as the source
        /// and sets LoginEnd as the result callback before starting the SDK.
        /// </summary>
        public void LoginUseSDKFromUser()
        {
            mReconnectInGame = false;
            
            LoginFromWindow = LoginFrom.LoginWindow;
            SetLoginEndDelegate(LoginEnd);
            LoginUseSDK();
        }

        /// <summary>
        /// Starts the SDK login and registers SDKLoginFinished and SDKLogout as its completion and
        /// logout callbacks.
        /// </summary>
        private void LoginUseSDK()
        {
            PlatformManger.instance.SDKLogin();
            PlatformManger.instance.SetLoginFinishDelegate(SDKLoginFinished);
            PlatformManger.instance.SetLogoutDelegate(SDKLogout);
        }

        /// <summary>
        /// SDK logout callback, which unregisters itself first. It is ignored during update, start
        /// or login. From character select it closes both panels, disconnects with LogOut, switches
        /// to login and removes spawned characters. During scene load or main game it asks
        /// ReturnLoginManagerEx to return to login.
        /// </summary>
        public void SDKLogout()
        {
            PlatformManger.instance.RemoveLogoutDelegate();
            switch (Singleton<GameStateManager>.GetInstance().GetCurrentStateType())
            {
                case GameStateType.EGameUpdate:
                case GameStateType.EGameStart:
                case GameStateType.ELogin:
                    return;
                case GameStateType.EChrSelect:
                    GameUIManager.instance.ShowWindow("PCP_CharCreate", false);
                    GameUIManager.instance.ShowWindow("PCP_CharSelect", false);
                    Singleton<GameClient>.GetInstance().GetNetManager().DisconnectServer((int)NetManager.DisconnectType.LogOut);
                    Singleton<GameStateManager>.GetInstance().SetActiveState(GameStateType.ELogin);
                    Singleton<CharacterSpawnManager>.GetInstance().RemoveObjectSpawn();
                    return;
                case GameStateType.ELoadScene:
                case GameStateType.EMainGame:
                    ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Logs out of the SDK and re-registers both callbacks, so the next SDK login completes
        /// through SDKLoginFinished.
        /// </summary>
        public void LogoutUserSDK()
        {
            PlatformManger.instance.SDKLogout();
            PlatformManger.instance.SetLoginFinishDelegate(SDKLoginFinished);
            PlatformManger.instance.SetLogoutDelegate(SDKLogout);
        }

    }

}
