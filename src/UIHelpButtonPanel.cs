/*
 * Builds the in-game help and system menu. Awake finds the widgets under Anchor/Window once, wires
 * each optional button to a handler, and subscribes to the GM-reply event that OnRemove
 * unsubscribes. OnShow refreshes the panel each time it opens: it enables or disables the leave
 * and pet buttons by map and dungeon type, and refills the version, contact, server and user
 * labels. Update rewrites the clock label every frame. Most handlers either open another window by
 * name or go through the shared confirmation manager, setting its callback and text before showing
 * the affirm window, while a sprite on the GM button follows a reply state saved in PlayerPrefs.
 */
using System;
using UnityEngine;
using FenteDex;
using T3StringManager;
using Common;

public class UIHelpButtonPanel : GameUIPanelBase {

        private GameObject mWindow;
        private ExUIButton mLeaveDungeonButton;
        private ExUIRichLabel mCurrentTimeLabel;
        private ExUIButton buttonPet;

        private UILabel mClientVersionLabel, mResVersionLabel;
        private UILabel mWeixinLbl, mQQGroupLbl;
        private ExUIRichLabel mBBSLbl;

        private UILabel mServerLbl;
        private ExUIRichLabel mUserID;

        /// <summary>
        /// Indicator under the GM button. Awake hides it. OnShow shows it when the saved state is
        /// HaveReply, and OnGMReply shows it when the event arrives. A GM button click hides it
        /// again.
        /// </summary>
        private UISprite mGMReplay;

        /// <summary>
        /// Every lookup except the close button at lv0/bquit is null-checked, so a prefab without
        /// an optional button just leaves that feature unwired. The close button is expected to
        /// exist.
        /// </summary>
        void Awake(){
            mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window"); 
            mLeaveDungeonButton = ObjectCommon.GetChildExUIButton(mWindow, "b_help/b4");
            mCurrentTimeLabel = ObjectCommon.GetChildRichLabel(mWindow, "$rl2");

            if(mLeaveDungeonButton != null){
                mLeaveDungeonButton.OnButtonClick = OnTryLeaveDunButtonClick;
            }

            GameObject button = ObjectCommon.GetChild(mWindow, "lv0/bquit");
            UIEventListener eventHandle = UIEventListener.Get(button);
            eventHandle.onClick = OnCloseBtnClick;

            button = ObjectCommon.GetChild(mWindow, "b_help/b1");
            if (button != null) {
                eventHandle = UIEventListener.Get(button);
                eventHandle.onClick = OnResetPlayerPositionBtnClick;
            }

            button = ObjectCommon.GetChild(mWindow, "b_help/b5");
            if (button != null) {
                eventHandle = UIEventListener.Get(button);
                eventHandle.onClick = OnHelpButtonClick;
            }

            button = ObjectCommon.GetChild(mWindow, "b_help/b6");
            if(null != button)
            {
                eventHandle = UIEventListener.Get(button);
                eventHandle.onClick = OnSystemSettingClicked;
            }
			            
			// The roles of b7 and b8 depend on the configured GameID. For "1316" they get captions
			// from the string table and call GameClient.OpenBBS or OpenFB. For any other value
			// they keep their prefab caption and open the charts or return to login.
			ExUIButton buttonRankOrBHM = ObjectCommon.GetChildExUIButton(mWindow, "b_help/b7");
            
			if (null != buttonRankOrBHM) 
			{
                if (xyjClient.mADIDConfg.GameID == "1316")
				{
					buttonRankOrBHM.text = StringManagerParser.instance().GetStaticStringVal("TWBHM");
					buttonRankOrBHM.OnButtonClick = OnButtonBHMClicked;
				}
				else
				{
					buttonRankOrBHM.OnButtonClick = OnButtonRankClicked;
				}
			}

			ExUIButton buttonBtnFBOrChangePlayer = ObjectCommon.GetChildExUIButton(mWindow, "b_help/b8");
			if (null != buttonBtnFBOrChangePlayer)
			{
                if (xyjClient.mADIDConfg.GameID == "1316"){
					buttonBtnFBOrChangePlayer.text = StringManagerParser.instance().GetStaticStringVal("TWFB");
					buttonBtnFBOrChangePlayer.OnButtonClick = OnButtonFBClicked;
				}
				else{
                    buttonBtnFBOrChangePlayer.OnButtonClick = OnChangePlayerClicked;
				}
			}

            button = ObjectCommon.GetChild(mWindow, "b_help/b2");
            if (button != null) {
                eventHandle = UIEventListener.Get(button);
                eventHandle.onClick = OnGMClicked;
            }

            // Hidden from the start; only OnShow or OnGMReply turn it on.
            mGMReplay = ObjectCommon.GetChildUISprite(mWindow, "b_help/b2/s2");
            if (mGMReplay != null) {
                mGMReplay.enabled = false;
            }

            button = ObjectCommon.GetChild(mWindow, "b_help/b10");
            if (button != null) {
                eventHandle = UIEventListener.Get(button);
                eventHandle.onClick = OnAssistantClicked;
            }

			//宠物
			buttonPet = ObjectCommon.GetChildExUIButton(mWindow, "b_help/b9");
			if (buttonPet != null) {
				buttonPet.OnButtonClick = OnButtonPetClicked;
			}

            mClientVersionLabel = ObjectCommon.GetChildUILabel(this.gameObject, "Anchor/Window/l1");
            mResVersionLabel = ObjectCommon.GetChildUILabel(this.gameObject, "Anchor/Window/l2");
            mWeixinLbl = ObjectCommon.GetChildUILabel(gameObject,"Anchor/Window/l4");
			mQQGroupLbl = ObjectCommon.GetChildUILabel(gameObject,"Anchor/Window/l5");
            mBBSLbl = ObjectCommon.GetChildRichLabel(gameObject,"Anchor/Window/l6");
            mServerLbl = ObjectCommon.GetChildUILabel(this.gameObject, "Anchor/Window/l3");
            mUserID = ObjectCommon.GetChildRichLabel(this.gameObject,"Anchor/Window/UserID");

            // Paired with RemoveProcessFunction in OnRemove, so the handler stays registered from
            // Awake until the panel is removed.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGMReply, OnGMReply);
        }

        /// <summary>
        /// Every frame, reformats the CountDownManager time as HH:mm:ss through the shared
        /// rich-text helper. This replaces the device-clock value that OnShow writes.
        /// </summary>
        void Update() {
            if (mCurrentTimeLabel != null) {
                uint TmpNow = Singleton<CountDownManager>.GetInstance().GetTimeNow();
                string TmpS = string.Empty;
                ClientRTextSupport.GetLocalTimeRTextEx((uint)(TmpNow), ClientRTextSupport.TDateTimeType.enDateTimeHHmmss, ref TmpS);
                mCurrentTimeLabel.text = TmpS;
            }
        }

        public override void OnClose(){

        }

        public override void OnRemove(){
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGMReply, OnGMReply);
        }

        public override void OnShow(System.Object showParam = null){
            if(mCurrentTimeLabel != null)
            {
                // The device clock gives an immediate value when the panel opens. The next Update
                // switches the label to the CountDownManager time.
                mCurrentTimeLabel.text = System.DateTime.Now.ToString("HH:mm:ss");
            }

            // Leaving is enabled when no SceneManager exists or the current map is not a safe
            // land. For example, on a safe-land map the button is disabled.
            if(SceneManager.Instance == null || !SceneManager.Instance.IsInSafeLand(Singleton<GameClient>.GetInstance().MapID))
            {
                if(mLeaveDungeonButton != null){
                    mLeaveDungeonButton.disable = false;
                }
            }
            else{
                if(mLeaveDungeonButton != null){
                    mLeaveDungeonButton.disable = true;
                }
            }

            //客户端版本显示
            if (mClientVersionLabel != null)
            {
                string cClientString = StringManagerParser.instance().GetCClauseStr("SYSTEM_CLIENT");
                mClientVersionLabel.text = string.Format("{0}: V{1}", cClientString, xyjClient.mResVersion.AppVersionTxt);
            }

            //资源包版本显示
            if (mResVersionLabel != null)
            {
                // The resource version is stored as an int under the key from GetResVersionName. A
                // missing key reads as 0, which ChangeInt2Text still formats.
                int resVersion = PlayerPrefs.GetInt(xyjClient.GetResVersionName());
                string cResString = StringManagerParser.instance().GetCClauseStr("SYSTEM_RESOURCE");
                mResVersionLabel.text = string.Format("{0}: V{1}", cResString, ServiceManager.ChangeInt2Text(resVersion));
            }

			// The pet button is disabled while inside a PetHouse dungeon and re-enabled for any
			// other type.
			if (Singleton<DungeonManager>.GetInstance().GetDunType() == TDungeonType.PetHouse)
			{
				if(buttonPet != null){
					buttonPet.disable = true;
				}
			}
			else
			{
				if(buttonPet != null){
					buttonPet.disable = false;
				}
			}

			// The contact labels are filled only when both the platform config and its contact
			// block exist. Otherwise they keep whatever text they had.
			if (xyjClient.mPlatFormCfg!=null&&xyjClient.mPlatFormCfg.mContact != null) {

				if (mWeixinLbl != null){

					mWeixinLbl.text = string.Format(StringManagerParser.instance().GetStaticStringVal("contact_weixin"),xyjClient.mPlatFormCfg.mContact.Weixin);
				}

				if (mQQGroupLbl != null){

					mQQGroupLbl.text = string.Format(StringManagerParser.instance().GetStaticStringVal("contact_qqgroup"),xyjClient.mPlatFormCfg.mContact.QQGroup);
				}

				if (mBBSLbl != null){

					mBBSLbl.text = string.Format(StringManagerParser.instance().GetStaticStringVal("contact_bbs"),xyjClient.mPlatFormCfg.mContact.BBS);
				}
			}

            if(mServerLbl != null){
                mServerLbl.text = string.Format(StringManagerParser.instance().GetStaticStringVal("cur_server"),RealSingleton<ServiceManager>.GetInstance().GetActiveSrvName());
            }

            if(mUserID != null){
                mUserID.text = LoginManager.GetInstance().UserId.ToString();
            }

            // This only turns the indicator on; any other saved state leaves it as earlier calls
            // set it. HasKey keeps an absent key from being read as the default 0.
            if (PlayerPrefs.HasKey("T3.GMReply") && PlayerPrefs.GetInt("T3.GMReply") == (int)TGMReplyState.HaveReply && mGMReplay != null) {
                mGMReplay.enabled = true;
            }
        }


        void OnDungeonRunChanged(ClientEvent eve){
            HideWindow();
        }

        /// <summary>
        /// Activates the it7 child while DungeonManager reports a dungeon in progress and
        /// deactivates it otherwise.
        /// </summary>
        void HideWindow(){
            bool dungeonPlaying = Singleton<DungeonManager>.GetInstance().DungeonPlaying();
            if (dungeonPlaying) {
                ObjectCommon.SetObjActive(ObjectCommon.GetChild(mWindow, "it7"), true);
            }
            else {
                ObjectCommon.SetObjActive(ObjectCommon.GetChild(mWindow, "it7"), false);                
            }
        }

        /// <summary>
        /// The callback and warning text are stored on the shared AffrimManager before PAF_Affirm
        /// opens, so both are in place when the confirmation appears. PvP dungeons use their own
        /// warning string.
        /// </summary>
        void OnTryLeaveDunButtonClick(){
            AffrimManager.GetInstance().OnAffirmed = AffirmLeaveDungeon;
            // Pvp离开副本提醒
            if(Singleton<DungeonManager>.GetInstance().GetPvP())
            {
                AffrimManager.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("warning_leave_pvp");
            }
            else
            {
                AffrimManager.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("warning_leave");
            }
            
            GameUIManager.instance.ShowWindow("PAF_Affirm");
        }

        void AffirmLeaveDungeon(){
            Singleton<DungeonManager>.GetInstance().LeaveDungeon(); 
        }

        void OnCloseBtnClick(GameObject go){
            GameUIManager.instance.ShowWindow("PH2_HelpPanel", false);
        }

        /// <summary>
        /// Closes this panel before opening the assistant window.
        /// </summary>
        void OnAssistantClicked(GameObject go){
            GameUIManager.instance.ShowWindow("PH2_HelpPanel", false);
            GameUIManager.instance.ShowWindow("PAs_Assistant");
        }

        /// <summary>
        /// Same confirmation pattern as leaving. Only after confirmation does
        /// OnRealResetPlayerPositionBtnClick run.
        /// </summary>
        void OnResetPlayerPositionBtnClick(GameObject go)
        {
            AffrimManager.GetInstance().OnAffirmed = OnRealResetPlayerPositionBtnClick;
            AffrimManager.GetInstance().WarningWords = StringManagerParser.instance().GetStaticStringVal("warning_reset_pos");
            GameUIManager.instance.ShowWindow("PAF_Affirm");
        }

        void OnRealResetPlayerPositionBtnClick()
        {
            // If no user entity exists, confirming does nothing.
            UserEntity userEntity = EntityManager.GetInstance().GetUserEntity();
            if (null != userEntity)
            {
                userEntity.WantBreakLockAndTP();
            }
        }

        //帮助
        void OnHelpButtonClick(GameObject go){
            GameUIManager.instance.ShowWindow("PAN_Announcement");
        }

        void OnButtonBHMClicked()
        {
            Singleton<GameClient>.GetInstance().OpenBBS(null);
        }

		void OnButtonFBClicked()
		{
			Singleton<GameClient>.GetInstance().OpenFB(null);
		}

        /// <summary>
        /// Requests the charts window through a GEShowWindow event carrying "PCh_charts" instead of
        /// opening it directly. If AddEvent returns null, no request is made, but HideWindow still
        /// runs.
        /// </summary>
        void OnButtonRankClicked()
        {
            ClientEvent evnt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (null != evnt)
            {
                evnt.SetID(GameEventID.GEShowWindow);
                evnt.AddParameter("PCh_charts");
            }

            HideWindow();
        }

        /// <summary>
        /// Opens PAb_About the same way, through a GEShowWindow event.
        /// </summary>
        void OnSystemSettingClicked(GameObject go)
        {
            ClientEvent evnt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (null != evnt)
            {
                evnt.SetID(GameEventID.GEShowWindow);
                evnt.AddParameter("PAb_About");
            }
        }

        void OnChangePlayerClicked()
        {
            ReturnLoginManager.instance.ExitAndLogin();
        }

        /// <summary>
        /// Opens the pet window first, then closes this help panel.
        /// </summary>
        void OnButtonPetClicked()
        {
            //进入宠物界面
            GameUIManager.instance.ShowWindow("PPe_Pet", true);

            //关闭帮助界面
            GameUIManager.instance.ShowWindow("PH2_HelpPanel", false);

        }

        /// <summary>
        /// Opening the GM window counts as reading the reply. The indicator is hidden and the saved
        /// state becomes Read, so the next OnShow leaves it off.
        /// </summary>
        void OnGMClicked(GameObject go) {
            GameUIManager.instance.ShowWindow("PAG_AskGM");

            if (mGMReplay != null) {
                mGMReplay.enabled = false;
            }

            PlayerPrefs.SetInt("T3.GMReply", (int)TGMReplyState.Read);
        }


        /// <summary>
        /// Shows the indicator without changing PlayerPrefs. The saved state is changed only by
        /// OnGMClicked.
        /// </summary>
        void OnGMReply(ClientEvent eve) {
            if (mGMReplay != null) {
                mGMReplay.enabled = true;
            }
        }
    }
