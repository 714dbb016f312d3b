/*
 * BuildEntity takes over the model of the selected character if it is already loaded. It copies
 * the name, position and look from the CharSummary, then BindLeaves maps each CHARACTER_INFO leaf
 * name to its database id and watches all of them with one observer. OnLeafChanged finds the name
 * that belongs to a changed leaf id and posts that value's event. The getters read the current
 * values through GetValue, which gives 0 for unbound names. Movement is driven from OnUpdate using
 * the state set by MoveToPosition, FaceToDirMove and Stop.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;
using ZenraLix;
using T3MsgHandle;

namespace FenteDex
{
    /// <summary>
    /// The user's own player (slot 0). Its look and name come from the selected character, whose
    /// model loaded on the select screen it takes over; its
    /// values (level, exp, energy, VIP...) from the CHARACTER_INFO leaves of the server database,
    /// each change of which raises its event. It moves by the joystick, by clicks and by the
    /// path AI, and sends its position, attacks and respawn requests to the server.
    /// </summary>
    public class UserEntity : PlayerEntity
    {
        /// <summary>
        /// Called with the old and new animation state each time OnAnimationChanged runs.
        /// </summary>
        public delegate void AnimitionChanged(TAnimStateStateId stateFrom, TAnimStateStateId stateTo);

        /// <summary>
        /// Forwards a database change notice to OnChange. The one instance is registered on every
        /// leaf, so the node id is what tells which value changed.
        /// </summary>
        private class LeafObserver : IPropertyObserver
        {
            public System.Action<int> OnChange;

            public override void Update(int node)
            {
                if (OnChange != null)
                {
                    OnChange(node);
                }
            }
        }

        /// <summary>
        /// Units per second before mSpeedModifier. For example, modifier 1.5 at a 0.02 s frame
        /// gives a step of 6 × 1.5 × 0.02 = 0.18.
        /// </summary>
        private const float RunSpeed = 6.0f;
        /// <summary>
        /// In seconds; a hit more than this long after the previous one starts the count again.
        /// </summary>
        private const float CombatHitsInterval = 3.0f;

        /// <summary>
        /// Static so it can be read without an entity; it is set from the selected character in
        /// BuildEntity.
        /// </summary>
        public static string UserName = string.Empty;
        /// <summary>
        /// Static and refilled in place by ReadRespawnInfo.
        /// </summary>
        public static RespawnInfo UserRespawnInfo = new RespawnInfo();

        /// <summary>
        /// The slot of the selected entity; it starts at 255 and AttackImpl may replace it.
        /// </summary>
        public byte Selection = 255;
        public float mAttackTime;
        public bool mPlayBlockRun;
        public uint mPvPHonor;
        public int mPvPScore;

        private AnimitionChanged mAnimitionChanged;
        private Score.ScoresChanged mScoresChanged;
        /// <summary>
        /// Contains only the leaves found under CHARACTER_INFO; a name missing here reads as 0.
        /// </summary>
        private Dictionary<string, int> mLeaves = new Dictionary<string, int>();
        private LeafObserver mObserver = new LeafObserver();
        private bool mMoving;
        /// <summary>
        /// mDestination is used only when mFollowDir is false; mMoveDir is the flat unit direction
        /// of the current step.
        /// </summary>
        private Vector3 mDestination;
        private Vector3 mMoveDir;
        private bool mFollowDir;
        /// <summary>
        /// Multiplies RunSpeed; 1 means normal speed.
        /// </summary>
        private float mSpeedModifier = 1.0f;
        private int mCombatHits;
        /// <summary>
        /// Starting at minus the interval makes the first hit count as 1 even at time zero: 0 -
        /// (-3) = 3 is within the interval and adds 1 to the starting 0.
        /// </summary>
        private float mLastHitTime = -CombatHitsInterval;

        public UserEntity()
        {
            mEntityType = EntityType.User;
        }

        public override bool BuildEntity(byte slot, EntitySheet sheet)
        {
            // Nothing is set up if the base build fails.
            if (!base.BuildEntity(slot, sheet))
            {
                return false;
            }
            LoadAllAnim = true;
            PlayerSpawn selected = Singleton<CharacterSpawnManager>.GetInstance().SelectObjectSpawn;
            // Only a spawn that has finished loading is taken over; it is removed from
            // CharacterSpawnManager, so the user entity now owns it.
            if (selected != null && selected.Status == SpawnData.SpawnStatus.READY)
            {
                Singleton<CharacterSpawnManager>.GetInstance().SelectObjectSpawn = null;
                EntitySpawn = selected;
                // The handler is registered for later reloads and also called once now, because
                // the model is already loaded.
                selected.RegisterLoadCompleteEvent(OnCharacterCreated);
                mPlayerSex = selected.Sex;
                mPlayerRace = selected.Race;
                OnCharacterCreated();
            }
            CharSummary summary = Singleton<GameClient>.GetInstance().GetSelectChar();
            if (summary != null)
            {
                UserName = summary.Name;
                mName = summary.Name;
                // Positions are stored in hundredths, so PosX 12345 becomes 123.45.
                mPosition = new Vector3(summary.PosX / 100f, summary.PosY / 100f, summary.PosZ / 100f);
                // The three 64-bit visual property sets are applied to rebuild the look.
                UpdateVisualPropertyVpa(0, (long)summary.VisualPropA.VProperty64, 0);
                UpdateVisualPropertyVpb(0, (long)summary.VisualPropB.VProperty64, 0);
                UpdateVisualPropertyVpc(0, (long)summary.VisualPropC.VProperty64, 0);
            }
            BindLeaves();
            PostEvent(GameEventID.GEUserCreated, null);
            PostEvent(GameEventID.GEPlayerGetName, null);
            return true;
        }

        #region values from the server database
        private void BindLeaves()
        {
            // The map is cleared first so that binding again drops old leaf ids. The observer's
            // target is set before any registration so the first notice has somewhere to go.
            mLeaves.Clear();
            mObserver.OnChange = OnLeafChanged;
            DBRoot db = DBRoot.GetInstance();
            int info = db.GetServerDBBranch("CHARACTER_INFO");
            if (!DBRoot.CheckBranchNode(info))
            {
                // With no CHARACTER_INFO branch, nothing is bound: every getter gives 0 and the
                // manager callbacks below are not registered either.
                return;
            }
            string[] names = { "LEVEL", "EXP", "MAX_EXP", "VIP_LEVEL", "VIP_EXP", "VIP_NAME_SHOW", "ENERGY", "MAX_ENERGY",
                "ZHENQI", "VITALITY", "BATTLE_SCORE", "PVP_HONOR", "PVP_SCORE", "BUY_ENERGY_PRICE", "BUY_ENERGY_TIMES",
                "FRIEND_GET_ENERGY_TIMES", "GIVE_ENERGY_NUM", "RECOVER_MEDICINE_PRICE", "RESPAWN:POINT", "RESPAWN:COST_SHEET",
                "RESPAWN:COST_COUNT", "RESPAWN:MONEY_COUNT", "RESPAWN:PAYED_TIME", "RESPAWN:TOTAL_TIME", "RESPAWN:COUNT_DOWN" };
            for (int i = 0; i < names.Length; ++i)
            {
                // Leaf paths are the name prefixed by a colon, for example ":RESPAWN:POINT".
                int leaf = db.GetLeaf(info, ":" + names[i]);
                if (DBRoot.CheckLeafNode(leaf))
                {
                    mLeaves[names[i]] = leaf;
                    db.AddLeafObserver(leaf, mObserver);
                }
            }
            // The PvP values are cached once here; after that, OnLeafChanged keeps them up to
            // date.
            mPvPHonor = (uint)GetValue("PVP_HONOR");
            mPvPScore = (int)GetValue("PVP_SCORE");
            ReadRespawnInfo();
            // the attribute managers' changes raise the events that the attribute windows hear
            Singleton<CharacteristicsManager>.GetInstance().RegisterCallback(c => PostEvent(GameEventID.GECharacteristicChanged, null));
            Singleton<BattlePropertyManager>.GetInstance().RegisterCallback(p => PostEvent(GameEventID.GEBattlePropertyChanged, null));
            Singleton<SpecialPropertyManager>.GetInstance().RegisterCallback(() => PostEvent(GameEventID.GESpecialPropertistChanged, null));
            // a score keeps one listener: the user's, which raises the event and tells the handlers
            // registered with it
            ScoresManager.GetInstance().RegisterCallback(OnScoresChanged);
        }

        /// <summary>
        /// Posts the event first, then calls the handlers registered through
        /// RegisterUserScoresChanged.
        /// </summary>
        private void OnScoresChanged(ScoresInfo info)
        {
            PostEvent(GameEventID.GEScoresChanged, null);
            if (mScoresChanged != null)
            {
                mScoresChanged(info);
            }
        }

        private long GetValue(string name)
        {
            int leaf;
            // An unbound name gives 0 instead of an error.
            return mLeaves.TryGetValue(name, out leaf) ? DBRoot.GetInstance().GetValue64(leaf) : 0;
        }

        /// <summary>
        /// RESPAWN:COUNT_DOWN is not stored here; it only travels as the parameter of its event.
        /// </summary>
        private void ReadRespawnInfo()
        {
            UserRespawnInfo.pointRespawnInfo = (int)GetValue("RESPAWN:POINT");
            UserRespawnInfo.costSheetID = (uint)GetValue("RESPAWN:COST_SHEET");
            UserRespawnInfo.costCount = (int)GetValue("RESPAWN:COST_COUNT");
            UserRespawnInfo.moneyCount = (int)GetValue("RESPAWN:MONEY_COUNT");
            UserRespawnInfo.payedTime = (int)GetValue("RESPAWN:PAYED_TIME");
            UserRespawnInfo.totalTime = (int)GetValue("RESPAWN:TOTAL_TIME");
        }

        private static void PostEvent(GameEventID id, object param)
        {
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(id);
            // AddEvent may return null, and a null parameter is left out, so the event then
            // carries no parameter.
            if (e != null && param != null)
            {
                e.AddParameter(param);
            }
        }

        private void OnLeafChanged(int leaf)
        {
            DBRoot db = DBRoot.GetInstance();
            // Searches the names by leaf id and handles only the first match.
            foreach (KeyValuePair<string, int> pair in mLeaves)
            {
                if (pair.Value != leaf)
                {
                    continue;
                }
                long value = db.GetValue64(leaf);
                switch (pair.Key)
                {
                    case "LEVEL":
                        PostEvent(GameEventID.GELevelChanged, value.ToString());
                        // The level-up event needs a higher value than before, and the window also
                        // needs an old value above 0. So 0 to 12 posts both events without the
                        // window, and 12 to 13 also opens it.
                        if (value > db.GetOldValue64(leaf))
                        {
                            PostEvent(GameEventID.GEOnLevelUp, value.ToString());
                            if (db.GetOldValue64(leaf) > 0) GameUIManager.instance.ShowWindow("PLU_LevelUP", true);
                        }
                        break;
                    case "EXP": PostEvent(GameEventID.GEExpChanged, value); break;
                    case "MAX_EXP": PostEvent(GameEventID.GEMaxExpChanged, value); break;
                    case "VIP_LEVEL": PostEvent(GameEventID.GEVipLevelChanged, null); break;
                    case "VIP_EXP": PostEvent(GameEventID.GEVipExpChanged, null); break;
                    case "ENERGY":
                    case "MAX_ENERGY":
                        PostEvent(GameEventID.GEEnergyChanged, null);
                        break;
                    case "BUY_ENERGY_PRICE": PostEvent(GameEventID.GEBugEnergyPriceChanged, null); break;
                    case "BUY_ENERGY_TIMES": PostEvent(GameEventID.GEBugEnergyTimesChanged, null); break;
                    case "FRIEND_GET_ENERGY_TIMES":
                    case "GIVE_ENERGY_NUM":
                        PostEvent(GameEventID.GEFriendEnergyChange, null);
                        break;
                    case "ZHENQI": PostEvent(GameEventID.GEZhenQiChanged, value); break;
                    case "BATTLE_SCORE":
                        // Gets both the new and old score, so the change can be shown as a
                        // difference.
                        Singleton<BattleScoreChange>.GetInstance().SetBattleScore((int)value, (int)db.GetOldValue64(leaf));
                        PostEvent(GameEventID.GEBattleScoreChanged, null);
                        break;
                    case "PVP_HONOR":
                        mPvPHonor = (uint)value;
                        PostEvent(GameEventID.GEPvPHonorChanged, mPvPHonor);
                        break;
                    case "PVP_SCORE":
                        mPvPScore = (int)value;
                        PostEvent(GameEventID.GEPvPScoreChanged, mPvPScore);
                        break;
                    case "RECOVER_MEDICINE_PRICE": PostEvent(GameEventID.GERecoverMedicinePriceChanged, null); break;
                    // The countdown is sent as a float parameter.
                    case "RESPAWN:COUNT_DOWN": PostEvent(GameEventID.GERespawnCountDownChanged, (float)value); break;
                    default:
                        // Every other RESPAWN leaf refreshes the whole UserRespawnInfo. VITALITY
                        // and VIP_NAME_SHOW fall through here and post nothing.
                        if (pair.Key.StartsWith("RESPAWN:"))
                        {
                            ReadRespawnInfo();
                        }
                        break;
                }
                return;
            }
        }

        /// <summary>
        /// The casts truncate the stored 64-bit values; the level and VIP level become bytes.
        /// </summary>
        public byte GetLevelValue() { return (byte)GetValue("LEVEL"); }
        public long GetExpValue() { return GetValue("EXP"); }
        public long GetMaxExpValue() { return GetValue("MAX_EXP"); }
        public byte GetVipLevelValue() { return (byte)GetValue("VIP_LEVEL"); }
        public long GetVipExpValue() { return GetValue("VIP_EXP"); }
        public bool IsVipNameShow() { return GetValue("VIP_NAME_SHOW") != 0; }
        public int GetEnergy() { return (int)GetValue("ENERGY"); }
        public int GetMaxEnergy() { return (int)GetValue("MAX_ENERGY"); }
        public long GetZhenQiValue() { return GetValue("ZHENQI"); }
        public int GetVitality() { return (int)GetValue("VITALITY"); }
        public int GetBatScore() { return (int)GetValue("BATTLE_SCORE"); }
        /// <summary>
        /// Another name for GetBatScore.
        /// </summary>
        public int GetBattleScore() { return GetBatScore(); }
        public string GetBatScoreStr() { return GetBatScore().ToString(); }
        public int GetBuyEnergyPrice() { return (int)GetValue("BUY_ENERGY_PRICE"); }
        public int GetBuyEnergyTimes() { return (int)GetValue("BUY_ENERGY_TIMES"); }
        public int GetFriendGetEnergyTimes() { return (int)GetValue("FRIEND_GET_ENERGY_TIMES"); }
        public int GetGiveEnergy2FriendNum() { return (int)GetValue("GIVE_ENERGY_NUM"); }
        public int GetRecoverMedicinePrice() { return (int)GetValue("RECOVER_MEDICINE_PRICE"); }

        public void RegisterUserScoresChanged(Score.ScoresChanged handler)
        {
            // Removing first keeps a handler from being registered twice.
            mScoresChanged -= handler;
            mScoresChanged += handler;
        }

        public void UnRegisterUserScoresChanged(Score.ScoresChanged handler)
        {
            mScoresChanged -= handler;
        }
        #endregion

        #region look
        public string GetShortName()
        {
            return UserName;
        }

        public string GetHeadIconImg()
        {
            CharacterSheet sheet = mSheet as CharacterSheet;
            if (sheet == null)
            {
                return string.Empty;
            }
            // Wraps the sheet's head icon for the character's sex in rich-text tags, and gives
            // empty text when mSheet is not a CharacterSheet.
            return "<I=0,64,64,0>" + (mPlayerSex == ESex.Female ? sheet.mFemaleHeadIcon : sheet.mMaleHeadIcon) + "</I>";
        }

        public string GetHalfAtlas()
        {
            CharacterSheet sheet = mSheet as CharacterSheet;
            return sheet == null ? string.Empty : sheet.mHalfAtlas;
        }

        public string GetHalfIcon()
        {
            CharacterSheet sheet = mSheet as CharacterSheet;
            if (sheet == null)
            {
                return string.Empty;
            }
            return mPlayerSex == ESex.Female ? sheet.mFemaleHalfIcon : sheet.mMaleHalfIcon;
        }

        public void ShowAttributeChanged(string info, string infoType)
        {
            // The parameters go in this order: the entity slot, the text, then the kind of change.
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIAddHeadDynamicPanel);
            if (e != null)
            {
                e.AddParameter(mSlot);
                e.AddParameter(info);
                e.AddParameter(infoType);
            }
        }

        public void ShowBattleScoreChange(int battleScore, int oldValue)
        {
            // Shows the difference as text: 1500 against 1200 shows "300", and a drop shows a
            // negative number such as "-300".
            ShowAttributeChanged((battleScore - oldValue).ToString(), "BattleScoreChange");
        }

        /// <summary>
        /// A blow of the user on its target: within CombatHitsInterval of the last one it adds to
        /// the hits in a row, else they start again at 1.
        /// </summary>
        public void AddCombatHit()
        {
            // Hits at 10.0 s and 12.5 s count 2, and a hit at 16.0 s is 3.5 s later, so the count
            // starts again at 1.
            mCombatHits = Time.time - mLastHitTime <= CombatHitsInterval ? mCombatHits + 1 : 1;
            mLastHitTime = Time.time;
            PostEvent(GameEventID.CECombatHitsChanged, mCombatHits);
        }

        public void clearMaxCombatHits()
        {
            mCombatHits = 0;
            PostEvent(GameEventID.CECombatHitsChanged, 0);
        }
        #endregion

        #region state
        public override void SetMode(MBEHAV.EMode mode)
        {
            // The death state is read before base.SetMode, so a change between dead and alive can
            // be detected.
            bool wasDead = EntityIsDead();
            base.SetMode(mode);
            // Only slot 0, the user's own entity, reacts to death and respawn.
            if (mSlot != 0)
            {
                return;
            }
            // Going from alive to dead stops the movement, opens the resurrection window and tells
            // the auto battle. Going from dead to alive only posts the respawn event.
            if (!wasDead && EntityIsDead())
            {
                Stop();
                GameUIManager.instance.ShowWindow("PRI_Resurrection", true);
                Singleton<AutoBattleManager>.GetInstance().OnUserDeath();
            }
            else if (wasDead && !EntityIsDead())
            {
                PostEvent(GameEventID.GEUserRespawned, null);
            }
        }

        public bool IsPlayDeath()
        {
            return EntityIsDead();
        }

        public bool IsWhirlWind()
        {
            return HasProperty(TProperty.isWhirlWindStateP1);
        }

        private bool HasProperty(TProperty prop)
        {
            long flags;
            // Tests bit number prop of the RTVP_Property value; prop 3 tests mask 8. If the
            // property is missing, the result is false.
            return mVProps.TryGetValue((ushort)SpeedGameRT_VProperty.RTVP_Property, out flags) && (flags & (1L << (int)prop)) != 0;
        }

        public int GetAttackTargetType()
        {
            CharacterEntity target = Singleton<EntityManager>.GetInstance().GetEntity(Selection) as CharacterEntity;
            // Gives 1 only when the selection is a player; a monster or no target gives 0.
            return target != null && target.IsPlayer() ? 1 : 0;
        }

        public bool IsAbandonLeaveDungeon()
        {
            // Gives true only while the user is alive.
            return !EntityIsDead();
        }

        public void AddAnimitionChangedDelgate(AnimitionChanged handler)
        {
            mAnimitionChanged += handler;
        }

        public override void OnAnimationChanged(TAnimStateStateId from, TAnimStateStateId to)
        {
            if (mAnimitionChanged != null)
            {
                mAnimitionChanged(from, to);
            }
        }

        public void ChangeAnimation(TAnimStateStateId state)
        {
            SetAnimation(state);
        }

        public void ChangedScence()
        {
            // Stops before the character is refreshed, so no walk carries over into the new scene.
            Stop();
            OnRefreshCharacter();
        }
        #endregion

        #region moving
        public bool EntityIsMove()
        {
            return mMoving;
        }

        public void SetSpeedModifer(float modifier)
        {
            mSpeedModifier = modifier;
        }

        /// <summary>
        /// Walks to pos; mode 0 starts a new walk, 1 goes on with it.
        /// </summary>
        public void MoveToPosition(Vector3 pos, int mode)
        {
            // A dead user does not move.
            if (EntityIsDead())
            {
                return;
            }
            mDestination = pos;
            mFollowDir = false;
            // The direction is taken from where the user stands now; OnUpdate corrects it on every
            // step.
            StartMove(pos - GetPosition());
        }

        /// <summary>
        /// Runs along dir until Stop.
        /// </summary>
        public void FaceToDirMove(Vector3 dir)
        {
            if (EntityIsDead())
            {
                return;
            }
            mFollowDir = true;
            StartMove(dir);
        }

        private void StartMove(Vector3 dir)
        {
            // The height is dropped so the movement stays level. A zero direction normalizes to
            // zero in Unity, so a walk to the current spot still ends at the first arrival check.
            dir.y = 0;
            mMoveDir = dir.normalized;
            Dir(mMoveDir);
            // The Run animation starts only when movement starts; later calls just turn the user.
            if (!mMoving)
            {
                mMoving = true;
                SetAnimation(TAnimStateStateId.Run);
            }
        }

        public void Stop()
        {
            // Calling it while already stopped does nothing and leaves the animation alone.
            if (!mMoving)
            {
                return;
            }
            mMoving = false;
            mPlayBlockRun = false;
            SetAnimation(TAnimStateStateId.Stand);
        }

        public override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            if (!mMoving)
            {
                return;
            }
            Vector3 pos = GetPosition();
            // The step length for this frame; see RunSpeed for an example.
            float step = RunSpeed * mSpeedModifier * deltaTime;
            if (!mFollowDir)
            {
                Vector3 left = mDestination - pos;
                left.y = 0;
                // Once the rest of the way fits within one step, the user is placed on the
                // destination, keeping the current height. The user then stops and reports
                // distance 0 to the AI.
                if (left.magnitude <= step)
                {
                    SetPosition(new Vector3(mDestination.x, pos.y, mDestination.z));
                    Stop();
                    AIController.GetInstance().User2TargetRange(0, mDestination);
                    return;
                }
                // The direction is aimed at the destination again on every frame, so a walk ends
                // on its point even after the user turns or the position is set.
                mMoveDir = left.normalized;
            }
            SetPosition(pos + mMoveDir * step);
            if (!mFollowDir)
            {
                // each step tells the AI's walk how far its point is: it goes on to the next, or
                // does what it walked for (a talk, an attack) once in reach
                AIController.GetInstance().User2TargetRange(Vector3.Distance(mDestination, GetPosition()), mDestination);
            }
        }

        public void SendNewPos(bool moving)
        {
            Vector3 pos = GetPosition();
            EntityPos entityPos = new EntityPos();
            // Sends x and z in hundredths with the fraction dropped, so 123.456 becomes 12345; the
            // height is not sent.
            entityPos.setValue(mSlot, (int)(pos.x * 100), (int)(pos.z * 100));
            Singleton<GameClient>.GetInstance().GetNetManager().PushTargetsPos(ref entityPos);
        }

        public void SendMoveStop()
        {
            SendNewPos(false);
        }

        public void WantBreakLockAndTP()
        {
            // Movement stops locally before the request is sent.
            Stop();
            MsgPhrase.SendUserRequest("ENTITY:BREAK_LOCK_TP");
        }
        #endregion

        #region fight
        /// <summary>
        /// Casts the skill of that phrase slot (the common attack, slot 1, when none) on the
        /// selection; a selection that cannot be attacked gives way to the nearest monster, or to
        /// the nearest player in a dungeon where players fight each other
        /// (DungeonManager.CanAttackPlayer). Without a target, or while the skill cools down,
        /// nothing is cast; a cast starts the skill's cooldown.
        /// </summary>
        public void AttackImpl(int phraseSlot = 1, int level = 0, bool xpSkill = false)
        {
            UserController controller = Singleton<UserController>.GetInstance();
            CharacterEntity target = Singleton<EntityManager>.GetInstance().GetEntity(Selection) as CharacterEntity;
            // The selection is replaced when it is missing, is the user itself, or cannot be
            // attacked.
            if (target == null || target == this || !target.CanBeAttack())
            {
                target = Singleton<DungeonManager>.GetInstance().CanAttackPlayer()
                    ? AttackModeManager.Instance.GetNearestCanAttackEntity(TAttactMode.AllKill, TAttactTargetType.AttactPlayers)
                    : controller.GetNearAuthenticMonsterEntity();
                if (target != null)
                {
                    // The new target becomes the selection, which is the slot sent with the skill.
                    Selection = target.GetSlot();
                }
            }
            Phrase phrase = Singleton<PhraseManager>.GetInstance().GetPhraseBySlot(phraseSlot);
            bool inAttackState = false;
            // The controller decides whether the skill may be used now, for example while it still
            // cools down.
            if (!controller.UserCanAttack(ref inAttackState, phrase))
            {
                return;
            }
            // The user turns toward the target and stops walking before the skill is sent.
            Dir(target.GetPosition() - GetPosition());
            Stop();
            mAttackTime = Time.time;
            // The slot and level go out as bytes.
            MsgPhrase.SendExecutePhrase((byte)phraseSlot, Selection, (byte)level, xpSkill);
            if (phrase != null)
            {
                // The cooldown starts on this side at its full length, and the shortcut bar is
                // told for the same slot.
                phrase.CDTime = phrase.MaxCDTime;
                Singleton<ShortcutManager>.GetInstance().SetPhraseCDTime((short)phraseSlot);
            }
            SetAnimation(TAnimStateStateId.Attack1);
        }

        public void WantPointRespawn()
        {
            // These only send requests; the death and respawn changes arrive later through
            // SetMode.
            MsgPhrase.SendUserRequest("ENTITY:POINT_RESPAWN");
        }

        public void WantPayRespawn()
        {
            MsgPhrase.SendUserRequest("ENTITY:PAY_RESPAWN");
        }

        public void GiveUpDungeonRespawn()
        {
            MsgPhrase.SendUserRequest("ENTITY:GIVEUP_DUNGEON_RESPAWN");
        }
        #endregion
    }
}
