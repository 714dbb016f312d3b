/*
 * Models one scene entity on the client: its slot, sheet and ids, a cached position and rotation
 * that outlive the engine object, and the last visual property values from the server. BuildEntity
 * stores slot and sheet and calls EngineBuild, which makes a GameObject with a
 * CharacterController. EngineRemove copies the object's position back before destroying it, so a
 * rebuild, as in OnRefreshCharacter, puts the entity where it was. Getters prefer the live object
 * and fall back to the cache. Server properties go through UpdateVisualProperty, which stores them
 * and hands them to the virtual ApplyVisualProperty.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using T3Sheets;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// An entity of the scene in a slot of EntityManager: its sheet, ids, position and the visual
    /// properties that the server sends, and its engine object (EntityInstance), which is built
    /// and removed with it.
    /// </summary>
    public class EntityCL
    {
        public enum TEntityStatus
        {
            Init = 0,
            Loading,
            Ready,
        }

        /// <summary>
        /// Scratch value shared by every entity for splitting a buff property into its four slots.
        /// </summary>
        public static UnionBuffFX mUnionBF = new UnionBuffFX();

        protected byte mSlot = 255;
        protected uint mDatasetId;
        protected uint mNpcAlias;
        protected uint mMasterID;
        protected EntitySheet mSheet;
        protected EntityType mEntityType = EntityType.Unknown;
        protected EntityInstance mInstance;
        protected TEntityStatus mStatus = TEntityStatus.Init;
        /// <summary>
        /// This position and mWantRotation are the values used while no engine object exists, and
        /// EngineBuild copies them into the object it makes.
        /// </summary>
        protected Vector3 mPosition;
        protected Quaternion mWantRotation = Quaternion.identity;
        /// <summary>
        /// Holds one state per TAnimationType, indexed by its integer value, so only values 0 and 1
        /// fit. Both start at Stand.
        /// </summary>
        protected TAnimStateStateId[] mAnimState = { TAnimStateStateId.Stand, TAnimStateStateId.Stand };
        /// <summary>
        /// Hold the last value and string of each property. UpdateVisualProperty writes both
        /// together, which lets ReSetVisualProperty read the string for every stored value.
        /// </summary>
        protected Dictionary<ushort, long> mVProps = new Dictionary<ushort, long>();
        protected Dictionary<ushort, string> mVPStrings = new Dictionary<ushort, string>();
        protected uint mRefurbishTick;
        private Vector3 mHeadBarPos;

        public bool IsVisible;
        public bool IsHided;
        public bool HidePet;

        public byte GetSlot() { return mSlot; }
        public void SetSlot(byte slot) { mSlot = slot; }
        public uint GetDatasetId() { return mDatasetId; }
        public void SetDatasetId(uint id) { mDatasetId = id; }
        public void SetNpcAlias(uint alias) { mNpcAlias = alias; }
        public void SetMasterID(uint id) { mMasterID = id; }
        public EntityType GetEntityType() { return mEntityType; }
        public EntityInstance GetInstance() { return mInstance; }
        public TEntityStatus GetEntityStatus() { return mStatus; }
        public uint GetRefurbishTick() { return mRefurbishTick; }
        public Quaternion GetWantRotation() { return mWantRotation; }

        public SheetID getSheetID()
        {
            return mSheet == null ? null : mSheet.sheetID;
        }

        public virtual NPCType GetNPCType()
        {
            return NPCType.Unkown;
        }

        public bool IsUser() { return mEntityType == EntityType.User; }
        public bool IsPlayer() { return mEntityType == EntityType.Player; }
        public bool IsItem() { return mEntityType == EntityType.Item; }
        public bool IsPet() { return mEntityType == EntityType.Pet; }
        /// <summary>
        /// The base GetNPCType returns Unkown, so a plain EntityCL is never an NPC or a monster,
        /// and its NeedShowName is true. Subclasses change this by overriding GetNPCType.
        /// </summary>
        public bool IsNPC() { return GetNPCType() == NPCType.FuncNpc; }
        public bool IsMonster() { return GetNPCType() == NPCType.Monster; }

        public virtual bool NeedShowName()
        {
            return !IsMonster();
        }

        public bool IsActive()
        {
            // Only the object's own active flag is checked (activeSelf), not whether its parents
            // are active.
            return mInstance != null && mInstance.InstanceObject != null && mInstance.InstanceObject.activeSelf;
        }

        public virtual bool IsDelayRemove()
        {
            return false;
        }

        public virtual bool BuildEntity(byte slot, EntitySheet sheet)
        {
            // A null sheet leaves slot, sheet and engine object untouched and returns false.
            if (sheet == null)
            {
                return false;
            }
            mSlot = slot;
            mSheet = sheet;
            EngineBuild();
            return true;
        }

        /// <summary>
        /// Makes the engine object at the entity's position, once.
        /// </summary>
        public virtual void EngineBuild()
        {
            // A second call returns here with no change. To rebuild, EngineRemove must run first,
            // as in OnRefreshCharacter.
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                return;
            }
            // The model stands as its collider alone, which a touch on the scene picks.
            GameObject obj = new GameObject(mSheet == null ? "entity" : mSheet.sheetID.Name);
            obj.AddComponent<CharacterController>();
            mInstance = new EntityInstance(obj);
            mInstance.Pos = mPosition;
            mInstance.InstanceObject.transform.rotation = mWantRotation;
            // Status goes straight from Init to Ready; Loading is never set here.
            mStatus = TEntityStatus.Ready;
            IsVisible = true;
        }

        public virtual void EngineRemove()
        {
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                // The live position is saved first, so GetPosition and the next EngineBuild keep
                // it after the object is gone. mInstance is cleared at once, so IsActive turns
                // false in the same frame.
                mPosition = mInstance.Pos;
                Object.Destroy(mInstance.InstanceObject);
            }
            mInstance = null;
            mStatus = TEntityStatus.Init;
            IsVisible = false;
        }

        public virtual void OnRemoveOldEntity()
        {
            EngineRemove();
        }

        /// <summary>
        /// The server removed a dying entity: it stays for its death, then asks EntityManager to
        /// destroy it.
        /// </summary>
        public virtual void OnEntityDestroy()
        {
            ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEDeleteMonsterEnity);
            // When no event can be queued, nothing is scheduled and the entity stays.
            if (e != null)
            {
                e.AddParameter(this);
                e.SetTimeLapse(1.0f);
            }
        }

        public virtual void OnRefreshCharacter()
        {
            EngineRemove();
            EngineBuild();
        }

        public Vector3 GetPosition()
        {
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                // While an object exists its position wins, and mPosition may lag behind it until
                // ComputeHeight or EngineRemove copies it back.
                return mInstance.Pos;
            }
            return mPosition;
        }

        public virtual void SetPosition(Vector3 pos)
        {
            mPosition = pos;
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                mInstance.Pos = pos;
            }
        }

        public void SetWantRotation(Quaternion rot)
        {
            mWantRotation = rot;
            if (mInstance != null && mInstance.InstanceObject != null)
            {
                mInstance.InstanceObject.transform.rotation = rot;
            }
        }

        /// <summary>
        /// Turns the entity to look along dir on the ground plane.
        /// </summary>
        public void Dir(Vector3 dir)
        {
            // Flattening keeps the turn about the vertical axis. Directions shorter than 0.01
            // (squared 0.0001) leave the rotation as it is; for example (0, 5, 0) flattens to zero
            // and does nothing.
            dir.y = 0;
            if (dir.sqrMagnitude > 0.0001f)
            {
                SetWantRotation(Quaternion.LookRotation(dir));
            }
        }

        public void ComputeHeight()
        {
            // Copies the live position into the cache. Without an engine object, mPosition stays
            // as it is.
            mPosition = GetPosition();
        }

        public TAnimStateStateId GetAnimState(TAnimationType type)
        {
            return mAnimState[(int)type];
        }

        public void SetAnimState(TAnimationType type, TAnimStateStateId state)
        {
            mAnimState[(int)type] = state;
        }

        public virtual void OnAnimationChanged(TAnimStateStateId from, TAnimStateStateId to)
        {
        }

        public int GetBoneIDByName(string name)
        {
            return mInstance == null ? NpcSheet.VisualBones.USER_BONE_UNKNOWN : mInstance.GetBoneIDByName(name);
        }

        public Vector3 GetVisualBoneOffset(string name, NpcSheet.VisualBones.VisualBoneType type)
        {
            return Vector3.zero;
        }

        public virtual string GetHeadBarInfo()
        {
            return string.Empty;
        }

        public Vector3 GetHeadBarPosNow()
        {
            Vector3 pos = GetPosition();
            if (mInstance != null && mInstance.CharacterController != null)
            {
                // The bar sits at the top of the controller, the position plus its height, and is
                // then projected to screen pixels. Without a main camera the world point is
                // returned unprojected.
                pos.y += mInstance.CharacterController.height;
            }
            if (Camera.main != null)
            {
                pos = Camera.main.WorldToScreenPoint(pos);
            }
            return pos;
        }

        /// <summary>
        /// The head bar's screen position; isControl tells whether it moved since the last call.
        /// </summary>
        public Vector3 GetHeadBarPos(ref bool isControl)
        {
            Vector3 pos = GetHeadBarPosNow();
            // The first call compares with the zero vector, so it reports a move unless the bar
            // starts at the screen origin.
            isControl = pos != mHeadBarPos;
            mHeadBarPos = pos;
            return pos;
        }

        public void OnUpdateEntityVisible()
        {
            IsVisible = IsActive();
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        public virtual void OnHideObjUpdate(float deltaTime)
        {
            // Hidden entities run the normal update by default, while OnUnvisbleUpdate does
            // nothing unless overridden.
            OnUpdate(deltaTime);
        }

        public virtual void OnUnvisbleUpdate(float deltaTime)
        {
        }

        public virtual void OnHidePet()
        {
        }

        public virtual void OnShowPet()
        {
        }

        /// <summary>
        /// Keeps the value that the server sent for a property (it is in the network's current
        /// changes) and applies it.
        /// </summary>
        public void UpdateVisualProperty(uint gameCycle, byte slot, ushort prop, int pI, string strValue = null)
        {
            // pI is used only when no change matches; a matching Change supplies its full 64-bit
            // value instead.
            long value = pI;
            BetterList<Change> changes = Singleton<GameClient>.GetInstance().GetNetManager().GetChanges();
            // Walking from the end picks the newest change for this slot and property.
            for (int i = changes.size - 1; i >= 0; --i)
            {
                Change c = changes[i];
                if (c.Slot == slot && c.Property == prop)
                {
                    value = c.Value;
                    break;
                }
            }
            // The value is stored before ApplyVisualProperty runs, so ReSetVisualProperty can
            // replay it later.
            mVProps[prop] = value;
            mVPStrings[prop] = strValue;
            ApplyVisualProperty(gameCycle, prop, value, strValue);
        }

        public void ReSetVisualProperty(uint gameCycle, ushort prop)
        {
            long value;
            // Properties never received are skipped.
            if (mVProps.TryGetValue(prop, out value))
            {
                ApplyVisualProperty(gameCycle, prop, value, mVPStrings[prop]);
            }
        }

        protected virtual void ApplyVisualProperty(uint gameCycle, ushort prop, long value, string strValue)
        {
            if (prop == (ushort)SpeedGameRT_VProperty.RTVP_PositionX)
            {
                // X sits in the low 32 bits and Z in the high 32 bits, each a signed count of
                // hundredths; y keeps the current height. Example: high word 300 and low word 1050
                // give x 10.5 and z 3.0.
                SetPosition(new Vector3((int)value / 100f, GetPosition().y, (int)(value >> 32) / 100f));
            }
        }

        public void ClearVPTree()
        {
            mVProps.Clear();
            mVPStrings.Clear();
        }

        public void ShowPosInfo()
        {
            Debug.Log("entity " + mSlot + " " + (mSheet == null ? string.Empty : mSheet.sheetID.Name) + " at " + GetPosition());
        }
    }
}
