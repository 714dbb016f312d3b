/*
 * Runs the client's idle auto-battle: it loads per-map battle rules from XML, chooses a battle
 * mode whenever a scene finishes loading, and on each throttled update either picks up loot,
 * acquires a target, or casts the next ready skill. CheckScene looks up the current map's
 * MapBattle entry, sets the mode and permission flags that OnUpdate checks, and opens the setting
 * panel. AutoBattleStart sets the shared static IsAutoBattle flag and, when medicine is enabled,
 * subscribes to the player's score changes so HP drops lead to medicine or listed skills.
 * OnUserDeath picks one of two revive paths, and player choices persist through PlayerPrefs, read
 * in Init and written by SaveSetting. LoadMapBattleConf must run before scene checks, or every map
 * falls through to the entire-map default.
 */
namespace FenteDex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using T3Sheets;
    using UnityEngine;

    // 自动战斗的业务
    internal class AutoBattleManager : Singleton<AutoBattleManager>
    {
        /// <summary>
        /// Set in pairs by OnCheckScene, so on a permitted map exactly one of the two find-target
        /// flags is true; BanBattle maps leave them as they were.
        /// </summary>
        private bool mScopeFindTarget = false;
        private bool mAllFindTarget = false;

        /// <summary>
        /// These defaults match Clear, and GetSetting overwrites them when stored PlayerPrefs keys
        /// exist.
        /// </summary>
        private bool mAutoTakeMedicine = true;
        private bool mAutoBuyMedicine = false;
        private bool mRevivePointRevive = true;
        private bool mNowPointRevive = false;

        /// <summary>
        /// Static, so the flag is read and written through the static IsAutoBattle property without
        /// the singleton instance; Clear resets it as well.
        /// </summary>
        private static bool mIsAutoBattle = false;
        /// <summary>
        /// First per-instance gate in OnUpdate; OnCheckScene sets it false only for BanBattle maps
        /// and true for every other mode.
        /// </summary>
        private bool mMapIsPermitAutoBattle = false;

        /// <summary>
        /// Round-robin cursor into the first six shortcut entries; GetNextPhrase advances it before
        /// scanning, so successive casts start from different slots.
        /// </summary>
        private int mPhraseSlot = 0;
        /// <summary>
        /// HP percentage at or below which OnUpdateHp tries medicine; 30 is also what SaveSetting
        /// writes when the value is not positive.
        /// </summary>
        private int mMedicationValue = 30;

        /// <summary>
        /// Copied from the map entry only when the map's mode resolves to ScopeBattle; other modes
        /// leave the previous value, read through GetAutoBattleR.
        /// </summary>
        private float mAutoBattleR = 0;
        /// <summary>
        /// Every parsed map entry; FindMapInfo searches it linearly, so with duplicate IDs the
        /// first entry wins.
        /// </summary>
        private List<MapBattle> mMapBattleInfo = new List<MapBattle>();
        /// <summary>
        /// Entry for the current map, or null when the map is not listed; SetBattleSetting uses it
        /// to override a requested mode the map does not allow.
        /// </summary>
        private MapBattle mMapBattle = null;

        /// <summary>
        /// The user's position at the moment ScopeBattle is requested in SetBattleSetting.
        /// </summary>
        private Vector3 mScopeBattlePosition = Vector3.zero;

        private Common.BattleType mAutoBattleMode = Common.BattleType.Unknown;

        //////////////////////////////////////////////////////////////////////////
        private float mTime = 0;
        /// <summary>
        /// mTime holds the realtimeSinceStartup of the last tick that passed the throttle;
        /// mStandTime counts consecutive such ticks spent in a stand animation, and at 2 with a
        /// live selection OnUpdate turns the user around.
        /// </summary>
        private int mStandTime = 0;

        #region "Confs"
        /// <summary>
        ///  配置文件
        /// </summary>
        public void LoadMapBattleConf(string xmlText)
        {
            // Cleared first so a reload replaces the table instead of appending duplicates.
            this.mMapBattleInfo.Clear();
			StringReader reader = new StringReader(xmlText);
			XmlReader tempreader = XmlReader.Create(reader);
            while (tempreader.Read())
            {
                // MoveToContent skips whitespace and declarations; only elements named "map" that
                // carry attributes become entries, and all other elements are ignored.
                if (tempreader.MoveToContent() == XmlNodeType.Element)
                {
                    if (tempreader.Name == "map")
                    {
                        if (tempreader.HasAttributes)
                        {
                            MapBattle mapBattle = new MapBattle();
                            string tempStr;

                            tempStr = tempreader.GetAttribute("Id");
                            // Id is required: a missing or empty Id skips the element, and
                            // UInt16.Parse throws on text outside 0–65535, ending the load with
                            // the entries already added kept.
                            if (string.IsNullOrEmpty(tempStr))
                            {
                                continue;
                            }
                            mapBattle.mID = UInt16.Parse(tempStr);

                            // Optional attributes: when absent, the field keeps whatever MapBattle
                            // initializes it to.
                            tempStr = tempreader.GetAttribute("AutoBattleR");
                            if (!string.IsNullOrEmpty(tempStr))
                            {
                                mapBattle.mAutoBattleR = float.Parse(tempStr);
                            }

                            tempStr = tempreader.GetAttribute("DefaultBattleMode");
                            if (!string.IsNullOrEmpty(tempStr))
                            {
                                // The number is cast straight to the enum, so a value matching
                                // none of BanBattle, ScopeBattle or EntireMapBattle reaches
                                // OnCheckScene's default branch and is treated as entire-map
                                // battle.
                                mapBattle.mDefaultBattleMode = (Common.BattleType)UInt32.Parse(tempStr);
                            }

                            tempStr = tempreader.GetAttribute("IsScopeBattle");
                            if (!string.IsNullOrEmpty(tempStr))
                            {
                                // Convert.ToBoolean accepts "true"/"false" in any letter case and
                                // throws FormatException on text such as "1" or "yes".
                                mapBattle.mIsScopeBattle = Convert.ToBoolean(tempStr);
                            }

                            tempStr = tempreader.GetAttribute("IsEntireMapBattle");
                            if (!string.IsNullOrEmpty(tempStr))
                            {
                                mapBattle.mIsEntireMapBattle = Convert.ToBoolean(tempStr);
                            }

                            this.mMapBattleInfo.Add(mapBattle);
                        }
                    }
                }
            }
            tempreader.Close();
        }

        #endregion
        public void Init()
        {
			// After this registration CheckScene runs at the end of each scene load; GetSetting
			// then overlays stored preferences on the field defaults.
			RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELoadSceneEnd, CheckScene);

            this.GetSetting();
        }

        /// <summary>
        /// Resets every field to its declared initial value, including the static flag, and empties
        /// the map table, so LoadMapBattleConf and GetSetting must run again before map rules and
        /// saved preferences apply.
        /// </summary>
        public void Clear()
        {
            this.mScopeFindTarget = false;
            this.mAllFindTarget = false;
            this.mAutoTakeMedicine = true;
            this.mAutoBuyMedicine = false;
            this.mRevivePointRevive = true;
            this.mNowPointRevive = false;
            mIsAutoBattle = false;
            this.mMapIsPermitAutoBattle = false;
            this.mPhraseSlot = 0;
            this.mMedicationValue = 30;
            this.mMapBattleInfo.Clear();
            this.mScopeBattlePosition = Vector3.zero;
            this.mAutoBattleMode = Common.BattleType.Unknown;
            this.mAutoBattleR = 0;
            this.mMapBattle = null;
            this.mTime = 0;
            this.mStandTime = 0;
        }

        /// <summary>
        /// 开启挂机
        /// </summary>
        /// <returns>true开启成功，false开启失败</returns>
        public bool AutoBattleStart()
        {
            // Starting requires the Guaji window to be open; otherwise a message is shown and
            // false returned without changing any state.
            bool isGuajiOpened = Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.Guaji);

            if (!isGuajiOpened)
            {
                Common.MessageCodeMgr.GetInstance().ShowMessage("MUST_OPEN_GUAJI_SERVICE");
                return false;
            }

            AutoBattleManager.IsAutoBattle = true;

            // The score listener is registered only when medicine is enabled and removed
            // otherwise; because HP-triggered skills in UseHpMpSkill are reached only through this
            // listener, disabling medicine also disables them.
            if (this.AutoTakeMedicine)
            {
                this.MonitorHp();
            }
            else
            {
                this.CancelMonitorHp();
            }

            // Re-applying the stored mode recaptures the scope position at start and applies the
            // current map's override rules again.
            this.SetBattleSetting(this.mAutoBattleMode);

            return true;
        }

        /// <summary>
        ///  注销主角属性监听
        /// </summary>
        public void AutoBattleStop()
        {
            AutoBattleManager.IsAutoBattle = false;
            this.CancelMonitorHp();
        }

        /// <summary>
        /// Stores the requested mode, then may replace it. Example: the map entry has IsScopeBattle
        /// false and DefaultBattleMode EntireMapBattle; a ScopeBattle request is stored as
        /// EntireMapBattle. Maps without an entry accept any request. With no user entity only the
        /// raw request is stored.
        /// </summary>
        public void SetBattleSetting(Common.BattleType mode)
        {
            this.mAutoBattleMode = mode;
            UserEntity user = AIController.GetInstance().GetUserEntity();
            if (user != null)
            {
                if (mode == Common.BattleType.ScopeBattle)
                {
                    // Captured before the override check, so the position is updated even when the
                    // mode is then switched to EntireMapBattle.
                    this.mScopeBattlePosition = user.GetPosition();

                    if (this.mMapBattle != null
                        && !this.mMapBattle.mIsScopeBattle
                        && this.mMapBattle.mDefaultBattleMode != Common.BattleType.ScopeBattle)
                    {
                        this.mAutoBattleMode = Common.BattleType.EntireMapBattle;
                    }
                }
                else if (mode == Common.BattleType.EntireMapBattle)
                {
                    if (this.mMapBattle != null
                        && !this.mMapBattle.mIsEntireMapBattle
                        && this.mMapBattle.mDefaultBattleMode != Common.BattleType.EntireMapBattle)
                    {
                        this.mAutoBattleMode = Common.BattleType.ScopeBattle;
                    }
                }

                // 255 is one of the two selection values (with 0) that OnUpdate's turn-around
                // check treats as having no selection.
                user.Selection = 255;
            }
        }

        // 检查地图支持的挂机type  并且显示设置Panel
        public void CheckScene(ClientEvent eve)
        {
            // 新手指引 - 作为直接第一次副本指引
            this.CheckDungeonGuide();

            // The boolean result is ignored here; GEMapCheched is raised after every check,
            // whether or not the map permits auto-battle.
            OnCheckScene();

			RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEMapCheched);
        }

        // 退出地图 关闭挂机设置界面
        public void CloseSettingPanel()
        {
            // Hides the setting panel only when it is currently visible.
            if(GameUIManager.instance.IsPanelVisible("PGS_GuajiSetting"))
                GameUIManager.instance.ShowWindow("PGS_GuajiSetting", false);
        }
        
        /// <summary>
        /// 检查是否需要打开副本新手指引面板
        /// </summary>
        private void CheckDungeonGuide() 
        {
            // Uses the live user entity's level when one exists, otherwise the selected character
            // summary; at or above DungeonGuideLevel, or with no summary, no guide is shown.
            UserEntity ue = EntityManager.GetInstance().GetUserEntity();
            if (null != ue)
            {//判断等级是否超过配置等级，不可以使用唯一性判断
                if (ue.GetLevelValue() >= xyjClient.Setting.DungeonGuideLevel) return;
            }
            else
            {
                CharSummary summary = GameClient.GetInstance().GetSelectChar();
                if (null == summary) return ;

                if (summary.Level >= xyjClient.Setting.DungeonGuideLevel) return ;
            }

            if (null == xyjClient.Setting.DungeonGuideMapId ) return ;

            // Opens the guide panel for the first configured map ID equal to the current map, and
            // only if it is not already visible.
            for (int i = 0; i < xyjClient.Setting.DungeonGuideMapId.Count; i++) 
            {
                //当到达副本内NPC配置的地图
                if (GameClient.GetInstance().MapID == xyjClient.Setting.DungeonGuideMapId[i])
                {
                    if (!GameUIManager.instance.IsPanelVisible("PNG_NewGuide"))
                        GameUIManager.instance.ShowWindow("PNG_NewGuide", true);
                    break;
                }
            }
        }

		/// <summary>
		/// Linear search over the loaded entries; returns null when the list is empty or no entry
		/// has this ID.
		/// </summary>
		private MapBattle FindMapInfo(UInt16 mapId)
		{
			int count = this.mMapBattleInfo.Count;
			MapBattle info = null;
			for (int i = 0; i < count; ++i)
			{
				info = this.mMapBattleInfo[i];
				if (info.mID == mapId)
				{
					return info;
				}
			}

			return null;
		}

        //处理打开挂机界面的逻辑
        public bool OnCheckScene()
        {
            // Reset first so the previous map's mode does not carry over when the current map has
            // no entry.
            this.AutoBattleMode = Common.BattleType.Unknown;
            this.mMapBattle = FindMapInfo(GameClient.GetInstance().MapID);
            if (this.mMapBattle != null)
            {
                this.AutoBattleMode = this.mMapBattle.mDefaultBattleMode;
            }

            switch (this.AutoBattleMode)
            {
                // A banned map hides the panel and returns false before the panel-opening code,
                // leaving the find-target flags and radius untouched.
                case Common.BattleType.BanBattle:
                    {
                        if(GameUIManager.instance.IsPanelVisible("PGS_GuajiSetting"))
                            GameUIManager.instance.ShowWindow("PGS_GuajiSetting", false);
                        this.mMapIsPermitAutoBattle = false;
                        return this.mMapIsPermitAutoBattle;
                    }
                case Common.BattleType.ScopeBattle:
                    {
                        this.mMapIsPermitAutoBattle = true;
                        this.ScopeFindTarget = true;
                        this.AllFindTarget = false;
                        // mMapBattle is non-null here, since the mode was reset to Unknown and
                        // only an entry can set ScopeBattle.
                        this.mAutoBattleR = ((MapBattle)this.mMapBattle).mAutoBattleR;
                        break;
                    }
                case Common.BattleType.EntireMapBattle:
                    {
                        this.mMapIsPermitAutoBattle = true;
                        this.ScopeFindTarget = false;
                        this.AllFindTarget = true;
                        break;
                    }
                // Covers Unknown, meaning an unlisted map, and any unnamed value read from the
                // XML; both behave as entire-map battle.
                default:
                    {
                        this.AutoBattleMode = Common.BattleType.EntireMapBattle;
                        this.mMapIsPermitAutoBattle = true;
                        this.ScopeFindTarget = false;
                        this.AllFindTarget = true;
                        break;
                    }
            }
            // The panel opens only when not already visible, and the "guaji" guide string is sent
            // only on that opening path, on the GuideMapId map, when DungeonManager reports the
            // auto-battle guide.
            if (!GameUIManager.instance.IsPanelVisible("PGS_GuajiSetting"))
            {
                GameUIManager.instance.ShowWindow("PGS_GuajiSetting", true);
                if (xyjClient.Setting.GuideMapId == GameClient.GetInstance().MapID)
                {
                    if (DungeonManager.GetInstance().IsAutoBattleGuid())
                        GuideManager.GetInstance().OnReceivedGuidStr("guaji");
                }
            }
            return this.mMapIsPermitAutoBattle;
        }
        /// <summary>
        /// 通过技能ID检查是否可以使用该技能
        /// </summary>
        /// <param name="skillID"></param>
        /// <returns></returns>
        private bool CheckSkill(int skillID)
        {
            // Without a skill list every skill passes.
            if (null == xyjClient.Setting.AutoBattleSkillList)
            {
                Debug.LogWarning("if (xyjClient.Setting.AutoBattleSkillList == null) ==== ");
                return true;
            }

            //优化端游：减少重复循环
            for (int i = xyjClient.Setting.AutoBattleSkillList.Count, i1 = 0; i1 < i; ++i1)
            {
                GameSetting.AutoBattleSkill abSkill = xyjClient.Setting.AutoBattleSkillList[i1];
                if (abSkill == null) continue;
                if (abSkill.SkillID != skillID) continue;

                //if 特定的技能 else 其他的技能可以打断该技能
                if (abSkill.AutoType != 1)
                {
                    return false;
                }
                else
                {
                    // AutoType 1 is a timed skill with AutoParam seconds between casts. Example:
                    // AutoParam 10 at Time.time 50 sets mNextTime to 60, and calls before 60
                    // return false. GetNextPhrase calls this before its cooldown and validity
                    // checks, so the timer restarts even when those later checks skip the skill.
                    float d = abSkill.mNextTime - Time.time;
                    if (d > 0.0f)
                    {
                        //当前技能可以打断
                        return false;
                    }
                    else
                    {
                        abSkill.mNextTime = Time.time + abSkill.AutoParam;
                    }
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// 获取下一个技能
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        private short GetNextPhrase(out Phrase temp)
        {
            temp = null;
           
            // A positive client-wide cooldown blocks all casting, including the user's chosen
            // skill.
            if (PhraseManager.GetInstance().ClientCDTime > 0.0f)
            {
                return -1;
            }

            // A skill the user asked for is tried first and bypasses CheckSkill; it returns its
            // own slot when ready and valid.
            if (PhraseManager.UserWantSkill > 0)
            {
                temp = PhraseManager.GetInstance().GetPhraseBySlot((int)PhraseManager.UserWantSkill);
            }

            if (temp != null && temp.CDTime <= 0.0f && temp.PhraseValidate())
            {
                return (short)PhraseManager.UserWantSkill;
            }

            var shortcutList = ShortcutManager.GetInstance().GetShortcutList();
            if (shortcutList == null)
            {
                return -1;
            }
            // The rotation reads shortcut entries 0 to 5, so the list must hold at least six.
            int cnt = 6;
            // Advance then wrap. Example: if the last cast came from index 3, the scan starts at
            // 4; if it ends without a hit, the cursor is left at 6, so the next call wraps to 0.
            // The scan never wraps within one call, so starting at 4 checks only 4 and 5.
            ++mPhraseSlot;
            if (cnt <= mPhraseSlot)
            {
                mPhraseSlot = 0;
            }

            for (; mPhraseSlot < cnt; ++mPhraseSlot)
            {
                if (shortcutList[mPhraseSlot] == null) continue;
                short slot = shortcutList[mPhraseSlot].Slot;
                // The returned value is the shortcut's Slot, not the list index; slots below 1
                // mean the shortcut is empty.
                if (slot < 1) continue;
                temp = PhraseManager.GetInstance().GetPhraseBySlot(slot);
                if (temp == null) continue;
                if (!CheckSkill(temp.GetSkillID())) continue;
                if (temp.CDTime > 0.0f) continue;
                if (!temp.PhraseValidate()) continue;
                return slot;
            }

            temp = null;
            return -1;
        }


        /// <summary>
        /// Returns true to pick up: with no item never, with no target always; otherwise only when
        /// the squared user-to-target distance is at least AutoBatSqrPickMax. Example: setting 25,
        /// target 3 units away gives 9 &lt; 25, so fighting continues.
        /// </summary>
        private bool AIDecideToPick(UserEntity user, CharacterEntity target, EntityCL itemEntity)
        {
            if (user == null)
            {
                return false;
            }

            if (itemEntity == null)
            {
                return false;
            }

            if (target == null)
            {
                return true;
            }

            var distanceMP = user.GetPosition() - target.GetPosition();
            var sqrDistanceMP = distanceMP.sqrMagnitude;

            if (sqrDistanceMP < xyjClient.Setting.AutoBatSqrPickMax)
            {
                return false;
            }

            return true;
        }

        public void OnUpdate()
        {
            // 判断当前是否是挂机状态
            if (!AutoBattleManager.IsAutoBattle)
            {
                return;
            }

            if (!this.mMapIsPermitAutoBattle)
            {
                return;
            }

            // Gates run in order: auto-battle on, map permits it, main-game state, throttle, then
            // a live user.
            if (GameStateManager.GetInstance().GetCurrentStateType() != GameStateType.EMainGame)
            {
                return;
            }

            // The interval is SkillUseTime / 1000 compared with realtimeSinceStartup in seconds;
            // mTime advances only once this gate passes, so a later early return still uses up the
            // tick.
            if (Time.realtimeSinceStartup - mTime < xyjClient.Setting.SkillUseTime / 1000)
            {
                return;
            }

            mTime = Time.realtimeSinceStartup;

            UserEntity user = AIController.GetInstance().GetUserEntity();
            if (user == null)
            {
                return;
            }

            if (user.EntityIsDead())
            {
                return;
            }
            Common.TAnimStateStateId animState = user.GetAnimState(Common.TAnimationType.MOVE);
            if (animState == Common.TAnimStateStateId.Stand || animState == Common.TAnimStateStateId.Stand1)
            {
                ++mStandTime;
            }
            else
            {
                mStandTime = 0;
            }

            // After two processed ticks standing while a selection is held, the user turns to the
            // opposite of its current facing and the tick ends without attacking.
            if (mStandTime >= 2 && user.Selection != 255 && user.Selection != 0)
            {
                Vector3 forwardDir = Vector3.zero - user.GetInstance().GetTransform().forward;
                user.FaceToDirMove(forwardDir);
                mStandTime = 0;
                return;
            }
            EntityCL itemEntity = EntityManager.GetInstance().GetFirstEntityByType(EntityType.Item);
            CharacterEntity target = EntityManager.GetInstance().GetEntity(user.Selection) as CharacterEntity;

            bool shouldPickNearestItem = AIDecideToPick(user, target, itemEntity);
            // 判断是否要拾取

            if (shouldPickNearestItem && itemEntity != null && itemEntity.GetPosition() != Vector3.zero && !PlayerInvManager.GetInstance().IsBagFull())
            {
                AIController.GetInstance().MoveToPickItem(itemEntity.GetPosition(), itemEntity.GetDatasetId());
                return;
            }

            // When the selection does not resolve to a CharacterEntity, an auto-attack monster is
            // requested and its slot stored as the new selection.
            if (target == null)
            {
                target = UserController.GetInstance().GetAutoAttackMonster();
                if (target == null)
                {
                    return;
                }

                user.Selection = target.GetSlot();
            }

            // AI技能选择
            Phrase temp = null;
            short phraseSlot = GetNextPhrase(out temp);
            if (phraseSlot < 0)
            {
                return;
            }

            // While whirlwinding the attack is issued through MoveToAttack, skipping
            // UserCanAttack.
            if (user.IsWhirlWind())
            {
                AIController.GetInstance().MoveToAttack(phraseSlot, 0);
                return;
            }

            bool bInAttackState = false;
            if (!UserController.GetInstance().UserCanAttack(ref bInAttackState, temp))
            {
                return;
            }
            user.AttackImpl(phraseSlot, 0, false);
        }

        #region UI调用
        /// <summary>
        /// 属性改变，注册监听
        /// </summary>
        private void MonitorHp()
        {
            // With no user entity nothing is registered, and monitoring stays off until
            // AutoBattleStart runs again.
            UserEntity user = EntityManager.GetInstance().GetUserEntity();

            if (user != null)
            {
                user.RegisterUserScoresChanged(OnUpdateScores);
            }
        }

        /// <summary>
        ///  注销主角属性监听
        /// </summary>
        private void CancelMonitorHp()
        {
            UserEntity user = EntityManager.GetInstance().GetUserEntity();

            if (user != null)
            {
                user.UnRegisterUserScoresChanged(OnUpdateScores);
            }
        }

        private void OnUpdateScores(ScoresInfo scoresInfo)
        {
            // Score events are ignored unless auto-battle is on and a mode is set; 0 and Unknown
            // both count as no mode.
            if (!IsAutoBattle || this.mAutoBattleMode == 0 || this.mAutoBattleMode == Common.BattleType.Unknown)
            {
                return;
            }

            OnUpdateHp(scoresInfo.type);
        }

        private void UseHpMpSkill(UserEntity user, Common.AutoBattleType autoType, int current)
        {
            if (user == null || xyjClient.Setting.AutoBattleSkillList == null)
            {
                return;
            }

            // current is an HP percentage; an entry fires when its AutoType matches and current
            // does not exceed AutoParam. Example: AutoParam 40 fires at 35% and is skipped at 50%.
            for (int i = xyjClient.Setting.AutoBattleSkillList.Count, i1 = 0; i1 < i; ++i1)
            {
                GameSetting.AutoBattleSkill abSkill = xyjClient.Setting.AutoBattleSkillList[i1];
                if (abSkill == null || abSkill.AutoType != (int)autoType || current > abSkill.AutoParam)
                {
                    continue;
                }

                // Skills are looked up by ID across all phrases, so a skill without a phrase is
                // skipped.
                Phrase phrase = PhraseManager.GetInstance().GetAllPhraseBySkillID(abSkill.SkillID);
                if (phrase == null)
                {
                    continue;
                }

                // Every listed skill of this type whose AutoParam percentage the HP has fallen to
                // is fired at once, with no cooldown check here.
                user.AttackImpl(phrase.Slot, 0, false);
            }
        }

        /// <summary>
        /// 属性改变，具体的血量的变化
        /// HP自动使用相关的药品
        /// </summary>
        private void OnUpdateHp(Common.ScoresType type)
        {
            int current = 0;
            int max = 0;

            UserEntity user = EntityManager.GetInstance().GetUserEntity();
            if (user == null)
            {
                return;
            }

            ScoresManager mgr = ScoresManager.GetInstance();
            if (mgr == null)
            {
                return;
            }

            ScoresInfo scoresInfo = null;
            // Only type 0 is handled, and the values are read again from ScoresManager rather than
            // taken from the event.
            if (type == 0)
            {
                scoresInfo = mgr.GetScoresInfo(Common.ScoresType.HP);
                current = scoresInfo.Current;
                max = scoresInfo.Max;

                // Clamping max to 1 prevents division by zero when max is 0 or negative.
                if (max < 1)
                {
                    max = 1;
                }
                // 检查药品   HP百分比发生变化的时候
                if ((current * 100 / max) <= this.MedicationValue && current != 0)
                {
                    this.UseMedicine();
                    return;
                }

                // 检查非药品 及 技能
                this.UseHpMpSkill(user, Common.AutoBattleType.HPScale, current * 100 / max);
            }
        }



        /// <summary>
        /// 检查技能是否满足MP条件
        /// </summary>
        private bool CheckSkillUseMp(int skillConsume)
        {
            // Returns true only when current MP covers skillConsume; a missing user or manager
            // returns false.
            UserEntity user = EntityManager.GetInstance().GetUserEntity();
            if (user == null)
            {
                return false;
            }

            ScoresManager mgr = ScoresManager.GetInstance();
            if (mgr == null)
            {
                return false;
            }

            ScoresInfo scoresInfo = null;
            scoresInfo = mgr.GetScoresInfo(Common.ScoresType.MP);
            if (scoresInfo.Current < skillConsume)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 使用药品
        /// </summary>
        private void UseMedicine()
        {
            if (!this.AutoTakeMedicine)
            {
                return;
            }

            // The medicine item comes from the sheet named by MedicineSheetName; with no sheet
            // nothing happens.
            ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(xyjClient.Setting.MedicineSheetName);
            if (sheet == null)
            {
                return;
            }

            int count = PlayerInvManager.GetInstance().GetItemCount(sheet, TItemAssemble.enBag);
            // The use event is raised when the bag holds any of the item, or with an empty bag
            // when auto-buy is on.
            if ((count > 0) || this.AutoBuyMedicine)
            {
                ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEUSEITEMEX);
                if (clientEvent != null)
                {
                    clientEvent.AddParameter(sheet.sheetID.ID);
                }
            }
        }

        /// <summary>
        /// 死亡的时候启动辅助功能
        /// </summary>
        public void OnUserDeath()
        {
            // Same gate as OnUpdateScores. Revive-point revive takes priority, so when both
            // settings are true only it runs.
            if (!IsAutoBattle || this.mAutoBattleMode == 0 || this.mAutoBattleMode == Common.BattleType.Unknown)
            {
                return;
            }

            if (this.RevivePointRevive)
            {
                this.OnRevivePointRevive();
            }
            else if (this.NowPointRevive)
            {
                this.OnNowPointRevive();
            }
        }

        /// <summary>
        /// 原地复活
        /// </summary>
        private void OnRevivePointRevive()
        {
            RespawnInfo respawnInfo = UserEntity.UserRespawnInfo;
            // Requests revive-point respawn only when the respawn info reports a nonzero
            // pointRespawnInfo.
            if (respawnInfo.pointRespawnInfo != 0)
            {
                UserEntity user = EntityManager.GetInstance().GetUserEntity();
                if (user != null)
                {
                    user.WantPointRespawn();
                }
            }
        }

        /// <summary>
        /// 立地复活
        /// </summary>
        private void OnNowPointRevive()
        {
            RespawnInfo respawnInfo = UserEntity.UserRespawnInfo;
            // Paid respawn needs the cost item's sheet and at least costCount of it in the bag;
            // otherwise nothing is requested.
            ItemSheet sheet = SheetManager.GetInstance().GetItemSheet(respawnInfo.costSheetID);
            if (sheet != null)
            {
                int count = PlayerInvManager.GetInstance().GetItemCount(sheet, TItemAssemble.enBag);
                if (count >= respawnInfo.costCount)
                {
                    UserEntity user = EntityManager.GetInstance().GetUserEntity();
                    if (user != null)
                    {

                        user.WantPayRespawn();
                    }
                }
            }
        }
        #endregion

        #region 属性方法
        public bool ScopeFindTarget
        {
            get { return this.mScopeFindTarget; }
            set { this.mScopeFindTarget = value; }
        }

        public bool AllFindTarget
        {
            get { return this.mAllFindTarget; }
            set { this.mAllFindTarget = value; }
        }

        public bool AutoTakeMedicine
        {
            get { return this.mAutoTakeMedicine; }
            set { this.mAutoTakeMedicine = value; }
        }

        public bool AutoBuyMedicine
        {
            get { return this.mAutoBuyMedicine; }
            set { this.mAutoBuyMedicine = value; }
        }

        public bool RevivePointRevive
        {
            get { return this.mRevivePointRevive; }
            set { this.mRevivePointRevive = value; }
        }

        public bool NowPointRevive
        {
            get { return this.mNowPointRevive; }
            set { this.mNowPointRevive = value; }
        }

        public static bool IsAutoBattle
        {
            get { return mIsAutoBattle; }
            set { mIsAutoBattle = value; }
        }

        public int MedicationValue
        {
            get { return this.mMedicationValue; }
            set { this.mMedicationValue = value; }
        }

        /// <summary>
        /// The setter stores the mode directly, bypassing the map override that SetBattleSetting
        /// applies.
        /// </summary>
        public Common.BattleType AutoBattleMode
        {
            get { return this.mAutoBattleMode; }
            set { this.mAutoBattleMode = value; }
        }

        /// <summary>
        /// Writable from outside, so it can override what OnCheckScene decided until the next scene
        /// check.
        /// </summary>
        public bool MapIsPermitAutoBattle
        {
            get { return this.mMapIsPermitAutoBattle; }
            set { this.mMapIsPermitAutoBattle = value; }
        }

        public Vector3 ScopeBattlePosition
        {
            get { return this.mScopeBattlePosition; }
            set { this.mScopeBattlePosition = value; }
        }

        public float GetAutoBattleR()
        {
            return mAutoBattleR;
        }
        #endregion

        #region 读写配置缓存
        /// <summary>
        /// 存本地
        /// </summary>
        public void SaveSetting()
        {
            // Flags are stored as the strings "true"/"false", the only values GetSetting accepts
            // back.
            if (this.AutoTakeMedicine == true)
            {
                PlayerPrefs.SetString("T3.AutoTakeMedicine", "true");
            }
            else
            {
                PlayerPrefs.SetString("T3.AutoTakeMedicine", "false");
            }

            if (this.AutoBuyMedicine == true)
            {
                PlayerPrefs.SetString("T3.AutoBuyMedicine", "true");
            }
            else
            {
                PlayerPrefs.SetString("T3.AutoBuyMedicine", "false");
            }

            if (this.RevivePointRevive == true)
            {
                PlayerPrefs.SetString("T3.RevivePointRevive", "true");
            }
            else
            {
                PlayerPrefs.SetString("T3.RevivePointRevive", "false");
            }

            if (this.NowPointRevive == true)
            {
                PlayerPrefs.SetString("T3.NowPointRevive", "true");
            }
            else
            {
                PlayerPrefs.SetString("T3.NowPointRevive", "false");
            }

            // A non-positive threshold is saved as 30, matching the field default.
            if (this.MedicationValue > 0)
            {
                PlayerPrefs.SetInt("T3.MedicationValue", this.MedicationValue);
            }
            else
            {
                PlayerPrefs.SetInt("T3.MedicationValue", 30);
            }


            // Save writes the pending PlayerPrefs values to disk immediately.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 取本地
        /// </summary>
        private void GetSetting()
        {
            string temp = string.Empty;
            // Absent keys and any text other than "true"/"false" leave the current field value
            // unchanged.
            if (PlayerPrefs.HasKey("T3.AutoTakeMedicine"))
            {
                temp = PlayerPrefs.GetString("T3.AutoTakeMedicine");
                if (temp == "true")
                {
                    this.AutoTakeMedicine = true;
                }
                else if (temp == "false")
                {
                    this.AutoTakeMedicine = false;
                }
            }

            temp = string.Empty;
            if (PlayerPrefs.HasKey("T3.AutoBuyMedicine"))
            {
                temp = PlayerPrefs.GetString("T3.AutoBuyMedicine");
                if (temp == "true")
                {
                    this.AutoBuyMedicine = true;
                }
                else if (temp == "false")
                {
                    this.AutoBuyMedicine = false;
                }
            }

            temp = string.Empty;
            if (PlayerPrefs.HasKey("T3.RevivePointRevive"))
            {
                temp = PlayerPrefs.GetString("T3.RevivePointRevive");
                if (temp == "true")
                {
                    this.RevivePointRevive = true;
                }
                else if (temp == "false")
                {
                    this.RevivePointRevive = false;
                }
            }

            temp = string.Empty;
            if (PlayerPrefs.HasKey("T3.NowPointRevive"))
            {
                temp = PlayerPrefs.GetString("T3.NowPointRevive");
                if (temp == "true")
                {
                    this.NowPointRevive = true;
                }
                else if (temp == "false")
                {
                    this.NowPointRevive = false;
                }
            }

            int tempNum = 0;
            if (PlayerPrefs.HasKey("T3.MedicationValue"))
            {
                tempNum = PlayerPrefs.GetInt("T3.MedicationValue");
                // A stored value of 0 or less is ignored, keeping the current threshold.
                if (tempNum > 0f)
                {
                    this.MedicationValue = tempNum;
                }
            }
        }
        #endregion
    }
}
