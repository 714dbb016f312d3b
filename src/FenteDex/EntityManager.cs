/*
 * Keeps two 256-entry slot arrays: one for network entities, with the local user at slot 0, and
 * one for client-side object entities. It also keeps a pending list for entities whose removal is
 * delayed, and a map from an owner's dataset id to the slots of the items it dropped. Entities are
 * created by looking up a sheet in SheetManager, asking SceneObjManager for an instance of a type
 * chosen from the sheet type, and then calling BuildEntity. Removal calls OnRemoveOldEntity, then
 * DestroyEntity, then clears the slot. UpdateAllEntity runs every entity's per-frame update and
 * then ticks EntityVisibilityManager, which shows or hides other players and monsters against caps
 * taken from hardware quality and saved settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using T3Sheets;
using ZenraLix;
using Common;
namespace FenteDex
{
    //继承Singleton,使用GetInstance获得单体
    public class EntityManager : Singleton<EntityManager>
    {
        /// 游戏实体
        private EntityCL[] mEntities;
        /// <summary>
        /// Parallel array with the same length as mEntities but its own slot numbering.
        /// UpdateAllEntity walks both arrays with one shared index.
        /// </summary>
        private EntityCL[] mObjEntities;

        //当前要获得的物体的id
        private UInt32 ObjEntityID;


        //其余实体类别
        //特色怪物,宝箱
        private List<EntityCL> mRemoveEntities = new List<EntityCL>();


        //合成后掉出来的武器,每个人仅仅能看见一个
        //为以后特效等需求扩展准备
        //一个合成人物,多个合成掉落武器
        private Dictionary<UInt32, List<Byte>> mDropEntitys = new Dictionary<UInt32, List<Byte>>();

        
        //这个slot用于迁移时对物件的刷新
        List<Byte> mTeleportSlotList = new List<byte>();
        
        /// <summary>
        /// Lazily filled cache of visible slots. VisibleList fills it on first read, and
        /// UpdateAllEntity empties it at the start of every update, so reads between two updates
        /// reuse one scan.
        /// </summary>
        private QuickList<byte> mVisibleEntityList = new QuickList<byte>();

        /// <summary>
        /// A single buffer shared by all callers of EntityList: every read clears and refills it,
        /// so a list a caller holds changes on the next read.
        /// </summary>
        private QuickList<byte> mAllEntityList = new QuickList<byte>();

        /// <summary>
        /// Same object as GetInstance(), exposed under a property name.
        /// </summary>
        public static EntityManager instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// Running OnInit here sizes the arrays and registers the delete-monster handler before any
        /// caller can use the manager.
        /// </summary>
        public EntityManager()
        {
            OnInit();
        }
        ~EntityManager()
        {

        }
        //entityList
        public EntityCL[] entityList
        {
            // Returns the array itself, not a copy, so callers that write into it change the
            // manager's slots directly.
            get { return this.mEntities; }
        }

        public QuickList<byte> VisibleList
        {
            get 
            { 
                // A non-empty cache is returned without rescanning. If no entity is visible the
                // cache stays empty, so every read rescans until something becomes visible.
                if (mVisibleEntityList.Count > 0)
                {
                    return mVisibleEntityList;
                }
                mVisibleEntityList.Clear();

                EntityCL entity = null;
                // Scans from the highest slot down, so slots come out in descending order, e.g.
                // visible entities at slots 3 and 7 give [7, 3]. The byte cast holds because the
                // array has 256 entries.
                for (int i = mEntities.Length - 1; i >= 0; --i)
                {
                    entity = mEntities[i];
                    if (entity == null)
                    {
                        continue;
                    }
                    if (entity.IsVisible)
                    {
                        mVisibleEntityList.Add((byte)i);
                    }
                }

                return mVisibleEntityList;
            }
        }

        /// <summary>
        /// Uses its own buffer, separate from VisibleList. After this runs, the buffer holds every
        /// occupied slot; VisibleList is not affected.
        /// </summary>
        public QuickList<byte> EntityList
        {
            get
            {
                // Always rebuilt, unlike VisibleList, so it reflects the slots at the moment of
                // the call.
                mAllEntityList.Clear();

                EntityCL entity = null;
                for (int i = mEntities.Length - 1; i >= 0; --i)
                {
                    entity = mEntities[i];
                    if (entity == null)
                    {
                        continue;
                    }
                    mAllEntityList.Add((byte)i);
                }

                return mAllEntityList;
            }
        }


        //OnInit
        //
        //初始化
        public void OnInit()
        {
            // Both arrays get 256 entries, one for every byte-sized slot value, even though only 0
            // to 254 pass IsSlotValid.
            InitEntitys(256);
            // The integer overload of Random.Range excludes its maximum, so object ids start
            // somewhere in 0 to 9999.
            ObjEntityID = (UInt32)UnityEngine.Random.Range(0, 10000);
            // Delayed removals parked in mRemoveEntities are finally destroyed when this event
            // arrives, through OnDeleteMonsterEnity.
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEDeleteMonsterEnity, OnDeleteMonsterEnity);


        }
        /// <summary>
        /// Post-increment: the current value is returned and the next call gets one more, e.g. a
        /// start of 42 gives 42, then 43.
        /// </summary>
        public UInt32 GetObjEnitytID()
        {
            return ObjEntityID++;
        }
        
        public void OnUpdateQuality()
        {

        }
        //InitEntitys
        //
        //初始化Entity数组
        private void InitEntitys(int count)
        {
            mEntities = new EntityCL[count];
            mObjEntities = new EntityCL[count];
        }

        /// <summary>
        /// 获得物件数组
        /// </summary>
        public EntityCL[] GetObjEntityList()
        { 
            return mObjEntities;
        }

        /// <summary>
        /// 增加掉落物件
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ie"></param>
        public void AddDropEntity(UInt32 id, Byte ie)
        {
            // The first drop for an owner creates its list. Later drops append without a duplicate
            // check, so one slot added twice appears twice.
            bool flag = mDropEntitys.ContainsKey(id);
            if (flag)
            {
                List<Byte> list = mDropEntitys[id];
                if (list != null)
                {
                    list.Add(ie);
                }
            }
            else
            {
                List<Byte> list = new List<Byte>();
                if (list != null)
                {
                    list.Add(ie);
                }
                mDropEntitys.Add(id, list);
            }
        }

        /// <summary>
        /// 删除掉落物
        /// </summary>
        /// <param name="id"></param>
        public void RemoveDropEntitys(UInt32 id)
        {
            if (mDropEntitys.ContainsKey(id))
                mDropEntitys.Remove(id);
        }	

        /// <summary>
        /// 获得掉落物件
        /// </summary>
        /// <param name="id"></param>
        public List<Byte> GetDropEntitys(UInt32 id)
        {
            // Returns the stored list itself, so a caller that edits it changes the map. An
            // unknown id gives null.
            if (mDropEntitys.ContainsKey(id))
            {
                return mDropEntitys[id];
            }
            return null;
        }

        /// <summary>
        /// 增加一个需要刷新的Entity
        /// </summary>
        /// <param name="slot"></param>
        public void AddTeleportEntity(byte slot)
        {
            // Set semantics: each slot is queued at most once until ShowTeleportEntity clears the
            // list.
            if( !mTeleportSlotList.Contains(slot) )
                mTeleportSlotList.Add(slot);
        }

        /// <summary>
        /// 刷新刚刚迁移完的Entity
        /// </summary>
        public void ShowTeleportEntity()
        {
            // Each queued slot is looked up in mEntities, not the object array. Only SimpleEntity
            // instances are rebuilt; others are skipped silently. The list is cleared afterwards,
            // so each queued slot is rebuilt once per AddTeleportEntity.
            for (int i = 0, len = mTeleportSlotList.Count; i < len; ++i)
            {
                SimpleEntity entity = GetEntity(mTeleportSlotList [i]) as SimpleEntity;
                if (entity != null)
                {
                    entity.EngineBuild();
                    entity.OnCharacterCreated();
                    if (entity.GetInstance() != null && entity.GetInstance().InstanceObject != null)
                    {
                        // World z is passed as the 2D Y and x as X, both truncated toward zero by
                        // the int cast, e.g. a position (12.7, 0, -3.4) gives dstX 12 and dstY -3.
                        int dstY = (int)entity.GetInstance().InstanceObject.transform.position.z;
                        int dstX = (int)entity.GetInstance().InstanceObject.transform.position.x;
                        Singleton<GuideFx>.GetInstance().ReciveGuideDst(dstX , dstY);
                    }
                }
                 
            }
            mTeleportSlotList.Clear();
        }
        //根据ENTITY的ID找物件
        public EntityCL GetObjEntityByObjEntityID(UInt32 objEntityID)
        {
            // An id of 0xFFFFFF returns null without scanning.
            if (objEntityID != 0xFFFFFF)
            {
                // Only ObjectEntity instances are compared, and the scan runs high to low, so if
                // two share an id the higher slot wins.
                for (int i = mObjEntities.Length-1; i >= 0; --i)
                {
                    ObjectEntity smObj = mObjEntities[i] as ObjectEntity;
                    if ((smObj != null) && smObj.GetDatasetId() == objEntityID)
                    {
                        EntityCL smCharac = mObjEntities[i];
                        return smCharac;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 根据slot获得物件
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        public EntityCL GetObjEntity(int slot)
        {
            // Values from 256 up are shifted down by 256, so 256 to 510 map to 0 to 254, e.g. 260
            // gives 4. The result must still pass IsSlotValid, so 511 (giving 255) and negatives
            // return null.
            Int32 tmp = slot;
            if (tmp > 255)
            {
                tmp -= 256;
            }

            if(IsSlotValid(tmp) )
            {
                return mObjEntities[tmp];
            }
            return null;
        }

        /// <summary>
        /// Returns the first empty object slot in 0 to 254, or 255 when all are taken. 255 fails
        /// IsSlotValid, so AddObjEntity then returns null.
        /// </summary>
        byte FindNullSlot()
        {
            for (byte i = 0; i < 255; ++i)
            {
                if (mObjEntities[i] == null)
                {
                    return i;
                }
            }
            return 255;
        }

        //增加entity
        public EntityCL AddObjEntity(UInt32 sheetId)
        {
            // With no master given, 255 is passed as the master id.
            return AddObjEntity(255, sheetId);

        }
        //增加entity
        public EntityCL AddObjEntity(UInt32 masterID,UInt32 sheetId)
        {
            // A missing sheet is logged and gives null before any slot is touched.
            EntitySheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByID(sheetId);
            if (sheet == null)
            {
                ClientCommon.Log("can't find sheetid ");
                return null;
            }
            return AddObjEntity(masterID, sheet);
        }

        //增加entity
        public EntityCL AddObjEntity(UInt32 masterID, EntitySheet entitysheet)
        {
            // The slot is picked before the sheet is checked, but nothing is written to the array
            // until the switch below.
            Byte slot = FindNullSlot();

            if (!IsSlotValid(slot))
            {
                return null;
            }
            if (entitysheet == null)
            {
                ClientCommon.Log("can't find sheetid ");
                return null;
            }
            
                 
            // Sheet types map to entity types as Item to Weapon, Npc to Mount and MagicWeapon to
            // Pet. Any other type leaves the slot null, and the null check below returns null.
            switch (entitysheet.mSheetType)
            {
                case EntitySheet.SheetType.Item:
                    mObjEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Weapon); break;
                case EntitySheet.SheetType.Npc:
                    mObjEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Mount); break;
                case EntitySheet.SheetType.MagicWeapon:
                    mObjEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Pet); break;
                default:
                    mObjEntities[slot] = null; break;
            }

            EntityCL entity = mObjEntities[slot];
            if (entity == null)
            {
                return null;
            }

            entity.SetMasterID(masterID);

            // Master id and slot are set before BuildEntity, so the build can read them.
            entity.SetSlot(slot);

            bool ret = entity.BuildEntity(slot, entitysheet);

            // A failed build resets the master id to 0 and reports null to the caller.
            if (!ret)
            {
                entity.SetMasterID(0);
                return null;
            }
            return entity;
        }

        //根据slot删除物件
        public bool RemoveObjEntity(Byte slot)
        {
            // Returns false for an invalid or empty slot. Otherwise it runs the same order as the
            // other removals: OnRemoveOldEntity, then DestroyEntity, then clear the slot.
            if (!IsSlotValid(slot))
            {
                return false;
            }

            EntityCL entity = mObjEntities[slot];
            if (entity == null)
            {
                return false;
            }
            entity.OnRemoveOldEntity();

            Singleton<SceneObjManager>.GetInstance().DestroyEntity(entity);

            mObjEntities[slot] = null;

            return true;
        }

        //清除所有Obj
        public void RemoveAllClientEntity()
        {
            // Slot 255 is included in the loop, but RemoveObjEntity rejects it, so slots 0 to 254
            // are actually cleared.
            for (int i = 0; i < 256; i++)
            {
                RemoveObjEntity((Byte)i);
            }

        }

        /// <summary>
        /// 更新所有实体高度信息
        /// </summary>
        public void UpdateAllEntityHeight()
        {
            EntityCL entity = null;
            // Inactive entities keep their previous height. Only active ones call ComputeHeight.
            for (int i = mEntities.Length - 1; i >= 0; --i)
            {
                entity = mEntities[i];
                if (entity == null)
                {
                    continue;
                }
                if (entity.IsActive())
                {
                    entity.ComputeHeight();
                }
            }
        }
        public void UpdateAllEntity(float deltaTime)
        {
            // Emptied before this frame's visibility changes, so the next VisibleList read rescans
            // with the updated flags.
            mVisibleEntityList.Clear();
            EntityCL entity = null;
            // One index serves both arrays because both were created with the same length in
            // InitEntitys.
            for (int i = mEntities.Length-1;i>=0;--i )
            {
                entity = mEntities[i];
                
                if (entity != null)
                {
                    // Visibility is refreshed first. Then exactly one update path runs: not
                    // visible uses OnUnvisbleUpdate, visible but hidden uses OnHideObjUpdate, and
                    // anything else uses the full OnUpdate.
                    entity.OnUpdateEntityVisible();
                    if (!entity.IsVisible)
                    {
                        entity.OnUnvisbleUpdate(deltaTime);
                    }
                    else if (entity.IsHided)
                    {
                        entity.OnHideObjUpdate(deltaTime);
                    }
                    else
                    {
                        entity.OnUpdate(deltaTime);
                    }
                }
                // Object entities always get the full OnUpdate, whatever their visibility.
                entity = mObjEntities[i];
                if (entity != null)
                {
                    entity.OnUpdate(deltaTime);
                }
            }
            // Entities awaiting delayed removal keep updating until OnDeleteMonsterEnity or
            // ClearOther takes them out. The count is read once before the loop.
            for (Int32 i = 0, count = mRemoveEntities.Count; i < count; i++)
            {
                if (mRemoveEntities[i] != null)
                {
                    mRemoveEntities[i].OnUpdate(deltaTime);
                }
            }

            // Runs after all entity updates, so visibility decisions see this frame's entity
            // state.
            Singleton<EntityVisibilityManager>.GetInstance().OnUpdate(deltaTime);
        }

        //根据slot获得实体
        public EntityCL GetEntity(Int32 slot)
        {
            // Accepts slots 0 to 254. Slot 255 and negatives return null even though the array has
            // an index 255.
            if (IsSlotValid(slot))
            {
                return mEntities[slot];
            }
            return null;
        }

        public EntityCL GetEntityByAlias(UInt32 alias)
        {
            // Ascending scan of slots 0 to 254 that checks only CharacterEntity instances, so the
            // lowest slot with a matching alias wins.
            for (int i = 0; i < 255; ++i)
            {
                CharacterEntity character = mEntities[i] as CharacterEntity;
                if (character != null)
                {
                    if (character.GetNpcAlias() == alias)
                    {
                        return character;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ascending scan of slots 0 to 254. Entities whose getSheetID returns null are skipped.
        /// </summary>
        public EntityCL GetEntityBySheetID(UInt32 sheetID)
        {
            for (int i = 0; i < 255; ++i)
            {
                EntityCL entity = mEntities[i];
                if (entity == null)
                {
                    continue;
                }
                SheetID sd = entity.getSheetID();
                if (sd != null && sd.ID == sheetID)
                {
                    return entity;
                }
            }
            return null;
        }

        /// <summary>
        /// Like GetEntityByAlias, but it matches the dataset id of CharacterEntity instances only.
        /// GetEntityByCompressedIndex matches any entity type.
        /// </summary>
        public EntityCL GetEntityByDatasetId(UInt32 id)
        {
            for (int i = 0; i < 255; ++i)
            {
                CharacterEntity character = mEntities[i] as CharacterEntity;
                if (character != null)
                {
                    if (character.GetDatasetId() == id)
                    {
                        return mEntities[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Searches only the pending-removal list, i.e. entities that RemoveEntity has already
        /// taken out of their slot but not yet destroyed.
        /// </summary>
        public EntityCL GetRomovingEntityByDatasetID(UInt32 id)
        {
            if (mRemoveEntities == null)
            {
                return null;
            }
            for (int i = 0; i < mRemoveEntities.Count; i++)
            {
                if (mRemoveEntities[i].GetDatasetId() == id)
                {
                    return mRemoveEntities[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Ascending slot order. It returns the first CharacterEntity that is not dead, can be
        /// attacked and has the requested NPC type. GetEntity returns null for slot 255, so that
        /// slot never matches.
        /// </summary>
        public EntityCL GetFirstAroundEntity(NPCType type)
        {
            for (int i = 0; i < Singleton<EntityManager>.GetInstance().entityList.Length; i++)
            {
                EntityCL entity = Singleton<EntityManager>.GetInstance().GetEntity(i);
                if (entity != null)
                {
                    CharacterEntity character = entity as CharacterEntity;
                    if (character == null)
                    {
                        continue;
                    }
                    if (character.EntityIsDead())
                    {
                        continue;
                    }
                    if (!character.CanBeAttack())
                    {
                        continue;
                    }
                    if (entity.GetNPCType() == type)
                    {
                        return entity;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// The first entity of the given type in ascending slot order. Slot 255 is excluded through
        /// GetEntity.
        /// </summary>
        public EntityCL GetFirstEntityByType(EntityType type)
        {
            for (int i = 0; i < Singleton<EntityManager>.GetInstance().entityList.Length; i++)
            {
                EntityCL entity = Singleton<EntityManager>.GetInstance().GetEntity(i);
                if (entity != null)
                {
                    if (entity.GetEntityType() == type)
                    {
                        return entity;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 获取玩家的实体
        /// </summary>
        /// <returns></returns>
        public UserEntity GetUserEntity()
        {
            // AddEntity always places the User entity at slot 0. The result is null if slot 0 is
            // empty or holds another type.
            return mEntities[0] as UserEntity;
        }

        //获取手选的NPC
        public NPCEntity GetSelectNPC()
        {
            UserEntity user = GetUserEntity();
            if (user == null)
            {
                return null;
            }
            // The user's Selection is read as a slot number. An out-of-range slot or a non-NPC
            // entity there gives null.
            return Singleton<EntityManager>.GetInstance().GetEntity(user.Selection) as NPCEntity;
        }

        public EntityCL GetEntityByCompressedIndex(UInt32 compressedIndex)
        {
            // 0xFFFFFF returns null without scanning. Otherwise the dataset id of every occupied
            // slot is compared, high to low, so the highest matching slot is returned.
            if (compressedIndex != 0xFFFFFF)
            {
                
                EntityCL nt;
                for (int i = mEntities.Length-1; i >=0; --i)
                {
                    nt = mEntities[i];
                    if (nt != null)
                    { 
                        if (nt.GetDatasetId() == compressedIndex)
                        { 
                            return nt;
                        }
                    }
                }
            }

            return null;
        }

        #region 跟新属性
        public void UpdateVisualProperty(uint gameCycle, Byte slot, ushort prop, int pI, string strValue = null)
        {
            // Only slots 0 to 254 are forwarded. Empty slots are ignored silently.
            if (slot < 0 || slot >= 255)
                return;
            EntityCL entity = mEntities[slot];
            if (entity == null)
            {
                return;
            }

            mEntities[slot].UpdateVisualProperty(gameCycle, slot, prop, pI, strValue);
        }
        public void ReSetVisualProperty()
        {
            for (int i = 0; i < mEntities.Length; i++)
            {
                if (mEntities[i] == null)
                {
                    continue;
                }
                // Calls ReSetVisualProperty for property indices 0 through 57 inclusive, 58 calls
                // per entity. The server tick is fetched again on every call.
                for (ushort c = 0; c <= 57; ++c)
                {
                    mEntities[i].ReSetVisualProperty(Singleton<GameClient>.GetInstance().GetNetManager().GetServerTick(), c);
                }
            }
        }
        #endregion

        public void ShowNpcPosInfo()
        {
            for (int i = 0; i < mEntities.Length; i++)
            {
                if (mEntities[i] == null)
                {
                    continue;
                }
                mEntities[i].ShowPosInfo();
            }
        }

        public void EngineBuildAll()
        {
            for (int i = 0; i < mEntities.Length; i++)
            {
                if (mEntities[i] != null)
                {
                    mEntities[i].EngineBuild();
                }
            }
        }
        public void EngineRemoveAll()
        {
            //EngineRemove会把自己remove，所以如果使用FOR,这会导致相关entity未EngineRemove
            for (int i = mEntities.Length - 1; i >= 0; --i)
            {
                if (mEntities[i] != null)
                {
                    mEntities[i].EngineRemove();
                }
            }
        }
        //AddEntity
        //
        //增加entity
        public bool AddEntity(byte slot, UInt32 sheetId, TNewEntityInfo NewEntityInfo)
        {
            // Slot range is checked before the sheet lookup. Both failures return false without
            // touching the array.
            if (!IsSlotValid(slot))
            {
                return false;
            }
            EntitySheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByID(sheetId);
            if (sheet == null)
            {
                ClientCommon.Log("can't find sheetid " + sheetId);
                return false;
            }
            // Slot 0 always becomes a User entity, whatever the sheet type. If it is already
            // occupied, only the dataset id is refreshed and false is returned, so callers see no
            // new entity and no UI event is raised.
            if (slot == 0)
            {
                if (mEntities[slot] != null)
                {
                    //已经add过,可能是此玩家被传了一次送
                    mEntities[slot].SetDatasetId(NewEntityInfo.DataSetIndex);
                    return false;
                }
                mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.User);
                Singleton<ShortcutManager>.GetInstance().OpenShortCut(true);
            }
            else
            {
                // For slots other than 0, the entity type comes from the sheet type. Every branch
                // that leaves the slot null ends in the null check below and returns false.
                switch (sheet.mSheetType)
                {
                    case EntitySheet.SheetType.Player:
                        mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Player);
                        break;
                    case EntitySheet.SheetType.Npc: 
                        NpcSheet res = sheet as NpcSheet;

                        try
                        {
                            // NpcType is parsed as SimpleNpcType up to four times. The four
                            // teleport-style values produce a SimpleNpc. The "NPC"/"Monster"
                            // comparison is reached only if the string parses. An unparsable
                            // string, or a sheet that is not an NpcSheet, throws, and the catch
                            // logs it and returns false.
                            if (((SimpleNpcType)Enum.Parse(typeof(SimpleNpcType), res.NpcType) == SimpleNpcType.Teleport) || 
                                ((SimpleNpcType)Enum.Parse(typeof(SimpleNpcType), res.NpcType) == SimpleNpcType.EnterDgTp) ||
                                ((SimpleNpcType)Enum.Parse(typeof(SimpleNpcType), res.NpcType) == SimpleNpcType.LeaveDgTp) ||
                                ((SimpleNpcType)Enum.Parse(typeof(SimpleNpcType), res.NpcType) == SimpleNpcType.EnterWildTp)
                                )            
                            {
                                mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.SimpleNpc);
                            }
                            else if (res.NpcType.Equals("NPC") || res.NpcType.Equals("Monster"))
                            {
                                mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.NPC);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        catch (Exception ex)
                        {
                            ClientCommon.Log(ex.Message);
                            return false;
                        }
                        break;
                    case EntitySheet.SheetType.Material:
                        mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Collection);
                        break;
                    case EntitySheet.SheetType.Item:
                        // Item and FX entities are created only when Global.IsMainClient() is
                        // true. Otherwise the slot is set to null and the method returns false.
                        if (Global.IsMainClient())
                        {
                            mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.Item);
                        }
                        else
                        { 
                            mEntities[slot] = null;
                        }
                        break;
                    case EntitySheet.SheetType.FX:
                        if (Global.IsMainClient())
                        {
                            mEntities[slot] = Singleton<SceneObjManager>.GetInstance().CreateEntity(EntityType.FX);
                        }
                        else
                        {
                            mEntities[slot] = null;
                        }
                        break;
                    default:
                        mEntities[slot] = null;
                        break;
                }
            }

            EntityCL entity = mEntities[slot];
            if (entity == null)
            {
                return false;
            }
            // Dataset id and alias are set before BuildEntity, so the build and any lookups during
            // it can use them.
            entity.SetDatasetId(NewEntityInfo.DataSetIndex);

            entity.SetNpcAlias(NewEntityInfo.Alias);

            bool ret = entity.BuildEntity(slot, sheet);
            if (!ret)
            {
                return false;
            }

            // Every slot except the user's copies the current pet-hide setting when it is added.
            if (slot != 0)
            {
                entity.HidePet = Singleton<PetVisibilityManager>.GetInstance().HidePet;
			}

            // Items raise no UI event. Other entities send GEUIAddEntity with the slot and the
            // sheet id, in that order.
            if (!entity.IsItem())
            {
                ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIAddEntity);
                if (e != null)
                {
                    e.SetID(GameEventID.GEUIAddEntity);
                    e.AddParameter(slot);
                    e.AddParameter(sheetId);
                }
            }
            return true;
        }

        public void RemoveAllEntity()
        {
            // Clears slots 0 to 255 with RemoveEntityNoLogic, which itself rejects 255, so no
            // delayed removal or UI event happens. ClearOther then empties the pending list and
            // the drop map.
            for (int i = 0; i < 256; i++)
            {
                RemoveEntityNoLogic((Byte)i);
            }

            ClearOther();

        }
        public void RemoveAllEntityNotUser()
        {
            // The user at slot 0 is kept and refreshed instead of removed. Only slots 1 and above
            // are cleared.
            if (mEntities != null && mEntities[0] != null)
            {
                mEntities[0].OnRefreshCharacter();
            }
            
            for (int i = 1; i < 256; i++)
            {
                RemoveEntityNoLogic((Byte)i);
            }

            ClearOther();
        }
        private void ClearOther()
        {
            // Each pending entity is destroyed in the same order as a direct removal, marked with
            // slot 255, and nulled before the list is cleared. Drop mappings are discarded with
            // it.
            for (Int32 i = 0; i < mRemoveEntities.Count; ++i)
            {
                EntityCL entity = mRemoveEntities[i];
                if (entity != null)
                {
                    entity.OnRemoveOldEntity();
                    Singleton<SceneObjManager>.GetInstance().DestroyEntity(entity);

                    entity.SetSlot(255);
                    mRemoveEntities[i] = null;
                }
            }
            mRemoveEntities.Clear();
            mDropEntitys.Clear();
        }

        //RemoveEntity
        //
        //根据slot删除一个Entity
        public void RemoveEntityNoLogic(Byte slot)
        {
            // Unlike RemoveEntity, it never delays, does not rebuild dropped items, does not clear
            // drop mappings and raises no UI event.
            if (!IsSlotValid(slot))
            {
                return;
            }
            EntityCL entity = mEntities[slot];
            if (entity == null)
            {
                return;
            }
            entity.OnRemoveOldEntity();
            Singleton<SceneObjManager>.GetInstance().DestroyEntity(entity);
            entity.SetSlot(255);
            mEntities[slot] = null;
        }
        //RemoveEntity
        //
        //根据slot删除一个Entity
        public bool RemoveEntity(Byte slot)
        {
            if (!IsSlotValid(slot))
            {
                return false;
            }
            EntityCL entity = mEntities[slot];
            if (entity!= null)
            {
                // Removal is immediate unless the entity asks for a delayed removal. A scene
                // change forces immediate removal. Delayed entities go to mRemoveEntities and get
                // OnEntityDestroy, and they are destroyed later by OnDeleteMonsterEnity or
                // ClearOther.
                if (!entity.IsDelayRemove() || UserController.ScenceChanging)
                {
                    entity.OnRemoveOldEntity();
                    Singleton<SceneObjManager>.GetInstance().DestroyEntity(entity);
                }
                else
                {
                    mRemoveEntities.Add(entity);
                    entity.OnEntityDestroy();
                }

				// Drops are keyed by the owner's dataset id. Each listed slot that still holds an
				// ItemEntity is rebuilt with EngineBuild, and then the owner's mapping is deleted.
				List<Byte> EntetyList = Singleton<EntityManager>.GetInstance().GetDropEntitys(entity.GetDatasetId());
                if (EntetyList != null)
                {
                    for (Int32 i = 0; i < EntetyList.Count; i++ )
                    {
                        EntityCL entityItem = Singleton<EntityManager>.GetInstance().GetEntity(EntetyList[i]);
                        if (entityItem == null)
                        {
                            continue;
                        }
                        ItemEntity item = entityItem as ItemEntity;
                        if (item == null)
                        {
                            continue;
                        }
                        item.EngineBuild();
                    }
                }
                Singleton<EntityManager>.GetInstance().RemoveDropEntitys(entity.GetDatasetId());
				
                // The slot is marked 255 and the array entry cleared even for delayed removals, so
                // afterwards the entity is reachable only through GetRomovingEntityByDatasetID.
                entity.SetSlot(255);
                
                mEntities[slot] = null;

                // GEUIDeleteEnity carries only the slot, which is now empty.
                ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEUIDeleteEnity);
                if (e != null)
                {
                    e.SetID(GameEventID.GEUIDeleteEnity);
                    e.AddParameter(slot);
                }
                return true;
            }
            return false;
        }
         


        /// <summary>
        /// Characters marked with slot 255 are skipped, so only characters holding a real slot
        /// update their head info.
        /// </summary>
        public void UpdateAllEntityHeadInfo()
        {
            for (int i = 0; i < mEntities.Length; i++)
            {
                CharacterEntity character = mEntities[i] as CharacterEntity;
                if (character != null)
                {
                    if (character.GetSlot() != 255)
                    {
                        character.OnUpdateHeadInfo();
                    }
                }
            }
        }
        public void UpdateNPCHead()
        {
            for (int i = 0; i < mEntities.Length; i++)
            {
                NPCEntity npc = mEntities[i] as NPCEntity;
                if (npc == null)
                {
                    continue;
                }
                npc.OnUpdateHeadInfo();
            }
        }

        /// <summary>
        /// 0 to 254 inclusive. 255 is reserved as the no-slot marker.
        /// </summary>
        protected bool IsSlotValid(int slot)
        {
            if (slot >= 0 && slot < 255)
            {
                return true;
            }
            return false;
        }
        public void DumpEntitys()
        {
        }

        /// <summary>
        /// The event's entity is matched by reference in the pending list, destroyed and removed.
        /// Breaking right after RemoveAt keeps the captured count from going past the shortened
        /// list. A null parameter matches nothing.
        /// </summary>
        private void OnDeleteMonsterEnity(ClientEvent eve)
        {
            EntityCL entity = eve.GetParameter<EntityCL>(0);
            for (Int32 i = 0, count = mRemoveEntities.Count; i < count; i++)
            {
                if (mRemoveEntities[i] == entity && entity != null)
                {
                    entity.OnRemoveOldEntity();
                    Singleton<SceneObjManager>.GetInstance().DestroyEntity(entity);
                    mRemoveEntities.RemoveAt(i);
                    break;

                }
            }
        }

        /// <summary>
        /// Applied to every occupied slot, including the user's.
        /// </summary>
        public void ClearVPTree()
        {
            for (Int32 i = 0; i < mEntities.Length; i++)
            {
                EntityCL entity = mEntities[i];
                if (entity == null)
                {
                    continue;
                }
                entity.ClearVPTree();
            }
        }
    }

    /// <summary>
    /// Counts how many other players and monsters are shown and compares those counts with caps.
    /// OnAdd* sets an entity's IsHided when it arrives and OnRemove* corrects the counts. OnUpdate
    /// periodically hides distant entities and reveals near ones. Slot 0 is never counted.
    /// </summary>
    class EntityVisibilityManager : Singleton<EntityVisibilityManager>
    {
        //可见玩家数量
        private Int32 mMaxSeenPlayerAllowed = 30;        
        //显示玩家数量
        private Int32 mShowPlayerNum = 0;

        //显示怪物数量
        private Int32 mShowMonsterNum = 0;
        /// <summary>
        /// Monster cap is derived in SetMaxSeenPlayerNum from the display table's player maximum
        /// times MonsterForce, and halved on low quality.
        /// </summary>
        private Int32 mMaxSeenMonsterNum = 0;

        /// <summary>
        /// Extra distance beyond ShowDistance before an entity is hidden. This gap from the reveal
        /// distance keeps entities near the edge from switching on and off each pass.
        /// </summary>
        private Single mDelta = 4.0f;

        /// <summary>
        /// Time accumulated since the last full visibility pass.
        /// </summary>
        private Single mUpdateTime = 0;

        private bool mShowName = false;

        /// <summary>
        /// Scratch list of candidates, rebuilt and cleared on each pass.
        /// </summary>
        private QuickList<CharacterEntity> mEntityList = new QuickList<CharacterEntity>();
        public EntityVisibilityManager()
        {
            // If the display table has no entry for the current quality level, the player cap
            // falls back to 10.
            Int32 num = 10;
            bool success = GetDisplayerSetting(out num);
            //显示玩家配置为全部或不穿配置文件才完全初始化
            if (!success)
            {
                SetMaxSeenPlayerNum(10);
            }
            else
            {
                SetMaxSeenPlayerNum(num);                                
            }
            mShowName = Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysDispName("T3.PLAYERNAME");
        }

        /// <summary>
        /// Resets counters and the timer only. IsHided flags already set on entities are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            mShowPlayerNum = 0;
            mShowMonsterNum = 0;
            mUpdateTime = 0;
        }

        public void OnUpdate(float deltaTime)
        {
            // Time accumulates across skipped frames and is reset only after a full pass. With 0.1
            // s frames at normal quality, the third frame (0.3 s ≥ 0.25 s) runs the pass. Very low
            // quality waits 0.5 s.
            mUpdateTime += deltaTime;
            if (HardWareQuality.IsVeryLowQuality())
            {
                if (mUpdateTime < 0.5f)
                {
                    return;
                }                
            }
            else
            {
                if (mUpdateTime < 0.25f)
                {
                    return;
                }
            }
            mEntityList.Clear();
            EntityCL[] entities = Singleton<EntityManager>.GetInstance().entityList;

            if (entities == null)
            {
                return;
            }
            for (Int32 i = 0; i < entities.Length;++i)
            {
                // Slot 0 is the local user and is never hidden or counted.
                if (i == 0)
                    continue;
                CharacterEntity cEnti = entities[i] as CharacterEntity;
                if (cEnti == null)
                {
                    continue;
                }
                // Players are collected even when inactive, but only active ones get a fresh
                // distance from UpdateEntityDistance.
                if (cEnti.GetEntityType() == EntityType.Player)
                {   
                    mEntityList.Add(cEnti);
                    if (!cEnti.IsActive())
                    {
                        continue;
                    }
                    float dis = cEnti.UpdateEntityDistance();
                    // Hiding in this pass happens only once the shown count has reached the cap.
                    // Then an unhidden player farther than ShowDistance + mDelta is hidden and the
                    // count drops, e.g. with ShowDistance 20 that is beyond 24.
                    if (mShowPlayerNum < mMaxSeenPlayerAllowed)
                    {
                        continue;
                    }
                    if (cEnti.IsHided)
                    {
                        continue;
                    }

                    if (dis > xyjClient.Setting.ShowDistance + mDelta)
                    {
                        mShowPlayerNum--;
                        cEnti.OnHideObj();                        
                    }

                }
                else if (cEnti.GetNPCType() == NPCType.Monster)
                {
                    NpcSheet monsterSheet = cEnti.GetEntitySheet() as NpcSheet;
                    if (monsterSheet == null)
                    {
                        continue;
                    }

                    // Bosses and harvestable NPCs are never collected, so this manager never hides
                    // or reveals them.
                    if (IgnoreHideNPCType(monsterSheet))
                    {
                        continue;
                    }
                    mEntityList.Add(cEnti);
                    if (!cEnti.IsActive())
                    {
                        continue;
                    }
                    float dis = cEnti.UpdateEntityDistance();
                    if (mShowMonsterNum < mMaxSeenMonsterNum)
                    {
                        continue;
                    }
                    if (cEnti.IsHided)
                    {
                        continue;
                    }

                    if (dis > xyjClient.Setting.ShowDistance + mDelta)
                    {
                        mShowMonsterNum--;
                        cEnti.OnHideObj();
                    }
                }
            }
            // Reveal pass: a hidden candidate within DistanceForce + 1 is shown while its count is
            // below the cap. UserDistance holds whatever was last computed, which for inactive
            // candidates is not refreshed in this pass.
            for ( Int32 i = 0;i<mEntityList.Count;++i)
            {
                CharacterEntity cEnti = mEntityList[i];
                if (cEnti == null)
                {
                    continue;
                }
                if (cEnti.GetEntityType() == EntityType.Player)
                {
                    if (cEnti.UserDistance > xyjClient.Setting.DistanceForce + 1.0f)
                    {
                        continue;
                    }
                    if (!cEnti.IsHided)
                    {
                        continue;
                    }
                    if (mShowPlayerNum < mMaxSeenPlayerAllowed)
                    {
                        cEnti.OnShowObj();
                        mShowPlayerNum++;
                    }
                }
                else if (cEnti.GetNPCType() == NPCType.Monster)
                {
                    if (cEnti.UserDistance > xyjClient.Setting.DistanceForce + 1.0f)
                    {
                        continue;
                    }
                    if (!cEnti.IsHided)
                    {
                        continue;
                    }
                    if (mShowMonsterNum < mMaxSeenMonsterNum)
                    {
                        cEnti.OnShowObj();
                        mShowMonsterNum++;
                    }
                    else
                    {
                        // On low or very low quality, extra monsters may be shown beyond the cap
                        // while fewer players than the monster cap are shown. The monster count
                        // may then reach twice the cap, e.g. cap 15 allows up to 30.
                        if (HardWareQuality.IsLowQuality() || HardWareQuality.IsVeryLowQuality())
                        {
                            if (mShowPlayerNum < mMaxSeenMonsterNum && mShowMonsterNum < (mMaxSeenMonsterNum * 2))
                            {
                                cEnti.OnShowObj();
                                mShowMonsterNum++;
                            }          
                        }
                    }
                }
            }

            // Candidates are dropped and the timer restarts, so the next pass waits a full
            // interval.
            mEntityList.Clear();
            mUpdateTime = 0;
        }
        public void SetMaxSeenPlayerNum(Int32 num)
        {

            // The requested count becomes the player cap at once and is saved to preferences as a
            // string, before the monster cap is computed.
            Int32 oldNum = mMaxSeenPlayerAllowed;
            mMaxSeenPlayerAllowed = num;
            Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysDisplayNumConfig("T3.VISIBLEPLAYER", num.ToString());
			//显示玩家配置为全部取xml配置参数
			//显示玩家配置为全部或不穿配置文件才完全初始化
			Int32 maxNum = num;
			// The monster cap is based on the display table's maximum for the current quality
			// level, or on the requested count when the table has no entry.
			Int32 idx = HardWareQuality.GetQualityLevel();
			if (xyjClient.Setting.DisplaySet != null && xyjClient.Setting.DisplaySet.Count > idx)
			{
				maxNum = xyjClient.Setting.DisplaySet [idx].MaxPlayerNum;
			}
            // Integer division on low quality, e.g. maxNum 15 and MonsterForce 2 give (15 / 2) * 2
            // = 14, while other quality levels give 30.
            if (HardWareQuality.IsLowQuality() || HardWareQuality.IsVeryLowQuality())
            {
                mMaxSeenMonsterNum = (maxNum / 2) * xyjClient.Setting.MonsterForce;
            }
            else
            {
                mMaxSeenMonsterNum = maxNum * xyjClient.Setting.MonsterForce;
            }
            OnMaxSeenPlayerNumChanged(oldNum, num);
        }

        protected void OnMaxSeenPlayerNumChanged(Int32 oldNum, Int32 newNum)
        {
            //限制方法减少时，原则上使用当前方法也可以，但可能会造成性能浪费
            //这里将旧的进行清理掉
            if (mShowPlayerNum > newNum)
            {
                // Hides the surplus, highest slot first, skipping slot 0 and players already
                // hidden, e.g. 12 shown with a new cap of 8 hides 4. A larger cap reveals nothing
                // here; OnUpdate does that later.
                Int32 num = mShowPlayerNum - newNum;

                EntityCL[] entities = Singleton<EntityManager>.GetInstance().entityList;

                if (entities == null)
                {
                    return;
                }
                for (Int32 i = entities.Length - 1; i >= 0 && num > 0; i--)
                {
                    if (i == 0)
                        continue;
                     PlayerEntity player = entities[i] as PlayerEntity;

                     if (player == null)
                     {
                         continue;
                     }
                     if (player.IsHided)
                     {
                         continue;
                     }
                     player.OnHideObj();
                     mShowPlayerNum--;
                     num--;
                }
            }
        }

        public void OnAddPlayerEntity(PlayerEntity newEntity)
        {
            if (newEntity == null)
            {
                return;
            }
            // The local user is never counted against the cap.
            if (newEntity.GetSlot() == 0)
            {
                return ;
            }
            // The flag is decided on arrival: shown and counted while under the cap, otherwise
            // hidden and not counted.
            if (mShowPlayerNum < mMaxSeenPlayerAllowed)
            {
                newEntity.IsHided = false;
                mShowPlayerNum++;
            }
            else
            {
                newEntity.IsHided = true;
            }
        }

        public void OnRemovePlayerEntity(PlayerEntity entity, bool isChangeScene)
        {
            if (entity == null)
            {
                return;
            }
            if (entity.GetSlot() == 0)
            {
                return;
            }
            // Only shown players were counted in OnAddPlayerEntity, so only shown ones decrement
            // here.
            if (entity.IsHided)
            {
                return;
            }
            mShowPlayerNum--;
        }

        public void OnAddMonsterEntity(NPCEntity entity)
        {
            if (entity == null)
            {
                return;
            }
            NpcSheet monsterSheet = entity.GetEntitySheet() as NpcSheet;
            // Sheetless, boss and harvestable NPCs are always shown and never counted.
            if (monsterSheet == null || IgnoreHideNPCType(monsterSheet))
            {
                entity.IsHided = false;
                return;
            }
           
            // The test is <=, so with a cap of 10 and 10 already counted, the new monster is still
            // shown and the count becomes 11.
            if (mShowMonsterNum <= mMaxSeenMonsterNum)
            {
                entity.IsHided = false;
                mShowMonsterNum++;
            }
            else 
            {
                // Same low-quality overflow rule as in OnUpdate: monsters may be shown up to twice
                // the cap while fewer players than the monster cap are shown.
                if (HardWareQuality.IsLowQuality() || HardWareQuality.IsVeryLowQuality())
                {
                    if (mShowPlayerNum < mMaxSeenMonsterNum && mShowMonsterNum < (mMaxSeenMonsterNum * 2))
                    {
                        entity.IsHided = false;
                        mShowMonsterNum++;
                    }
                    else
                    {
                        entity.IsHided = true;
                    }  
                }
                else
                {
                    entity.IsHided = true;
                }
            }
        }

        public void OnRemoveMonsterEntity(NPCEntity entity, bool isChangeScene)
        {
            if (entity == null)
            {
                return;
            }
            // Mirrors OnAddMonsterEntity: sheetless and exempt NPCs were never counted, so they
            // are not uncounted here.
            NpcSheet monsterSheet = entity.GetEntitySheet() as NpcSheet;
            if (monsterSheet == null)
            {
                return;
            }

            if (IgnoreHideNPCType(monsterSheet))
            {
                return;
            }
            if (entity.IsHided)
            {
                return;
            }
            mShowMonsterNum--;
        }

        //设置是否显示玩家名称
        public void SetShowName(bool show)
        {
			// Preferences are written only when the value actually changes, stored as the bool's
			// string form.
			if (mShowName == show)
			{
				return;
			}
			mShowName = show;
			Singleton<SysSetPlayerPrefsManager>.GetInstance().SetSysDispName(
				            "T3.PLAYERNAME",
				            mShowName.ToString());
        }

        //是否显示玩家名称
        public bool IsShowName()
        {
            return mShowName;
        }

        /// <summary>
        /// Boss office level or a harvestable flag exempts an NPC from visibility limits. A null
        /// sheet is not exempt here, but callers check for null first.
        /// </summary>
        private bool IgnoreHideNPCType(NpcSheet npcSheet)
        {
            if (npcSheet == null)
            {
                return false;
            }
            if (npcSheet.mOfficeLvl == TOfficeLvl.Boss || npcSheet.mHarvestable)
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Returns the current player cap, which may differ from the saved preference if
		/// SetMaxSeenPlayerNum was not called with it.
		/// </summary>
		public Int32 GetCurrentDisplayConfig()
		{
			return mMaxSeenPlayerAllowed;
		}
		//获取玩家配置
		private bool GetDisplayerSetting(out Int32 count)
		{
			// count is 0 whenever false is returned.
			count = 0;
			string key = "T3.VISIBLEPLAYER";
			string showPlayerCount = Singleton<SysSetPlayerPrefsManager>.GetInstance().GetSysDisplayNumConfig(key);
			Int32 levelIdx = HardWareQuality.GetQualityLevel();
			// Without a display-table entry for the current quality level, it reports failure and
			// the constructor uses its fallback of 10.
			if (xyjClient.Setting.DisplaySet == null || xyjClient.Setting.DisplaySet.Count <= levelIdx)
			{
				return false;
			}
			Int32 playerMaxCount = xyjClient.Setting.DisplaySet [levelIdx].MaxPlayerNum;
			Int32 num = playerMaxCount;
			//显示玩家配置为全部或不穿配置文件才完全初始化
			if (!string.IsNullOrEmpty(showPlayerCount))
			{
				// A saved value that does not parse is logged, and num keeps the table maximum.
				try
				{
					num = Convert.ToInt32(showPlayerCount);
				}
				catch (Exception ex)
				{
					DebugLog.LogException(ex.Message.ToString());
				}
			}
			else
			{
				// No saved value means the table maximum is used as is.
				count = playerMaxCount;
				return true;
			}
			// A saved count above the table maximum is clamped down, e.g. a saved 50 with a
			// maximum of 20 gives 20.
			count = Mathf.Min(num, playerMaxCount);
			return true;
		}
		//获取当前玩家显示最大配置
		public Int32 GetDisplayerSettingPlayerMax()
		{
			Int32 levelIdx = HardWareQuality.GetQualityLevel();
			// Falls back to 3 when the display table has no entry for the current quality level.
			if (xyjClient.Setting.DisplaySet.Count <= levelIdx)
			{
				return 3;
			}
			return xyjClient.Setting.DisplaySet [levelIdx].MaxPlayerNum;
		}
		//获取当前玩家显示最小配置
		public Int32 GetDisplayerSettingPlayerMin()
		{
			Int32 levelIdx = HardWareQuality.GetQualityLevel();
			// Same fallback of 3 as the maximum when the quality level has no table entry.
			if (xyjClient.Setting.DisplaySet.Count <= levelIdx)
			{
				return 3;
			}
			return xyjClient.Setting.DisplaySet [levelIdx].MinPlayerNum;
		}

		/// <summary>
		/// Returns the table's VisibleEntityChangeRate for the current quality level, with the same
		/// fallback of 3.
		/// </summary>
		public Int32 GetDisplayerChangeRate()
		{
			Int32 levelIdx = HardWareQuality.GetQualityLevel();
			if (xyjClient.Setting.DisplaySet.Count <= levelIdx)
			{
				return 3;
			}
			return xyjClient.Setting.DisplaySet [levelIdx].VisibleEntityChangeRate;
		}
    }
}
