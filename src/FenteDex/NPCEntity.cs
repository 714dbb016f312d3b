/*
 * Specializes CharacterEntity for sheet-driven NPCs, casting mSheet to NpcSheet on each use so
 * that every getter falls back to an empty string, false or Unkown when the sheet is missing or of
 * another kind. Monsters register with EntityVisibilityManager while being built and unregister in
 * OnRemoveOldEntity.
 */
using Common;
using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// An NPC, a monster or a harvestable material, as its NpcSheet describes it.
    /// </summary>
    public class NPCEntity : CharacterEntity
    {
        /// <summary>
        /// A plain NPC by default; the other constructor lets the caller pick the type, e.g.
        /// Collection, which IsHarvestMaterial tests.
        /// </summary>
        public NPCEntity()
        {
            mEntityType = EntityType.NPC;
        }

        public NPCEntity(EntityType type)
        {
            mEntityType = type;
        }

        protected NpcSheet Sheet
        {
            // The as-cast gives null for any sheet that is not an NpcSheet.
            get { return mSheet as NpcSheet; }
        }

        public override bool BuildEntity(byte slot, EntitySheet sheet)
        {
            if (!base.BuildEntity(slot, sheet))
            {
                return false;
            }
            mName = GetShortName();
            // Registration happens only when EntityManager holds this very entity in the slot; a
            // hidden monster is then hidden at once.
            if (IsMonster() && Singleton<EntityManager>.GetInstance().GetEntity(slot) == this)
            {
                Singleton<EntityVisibilityManager>.GetInstance().OnAddMonsterEntity(this);
                if (IsHided)
                {
                    OnHideObj();
                }
            }
            return true;
        }

        public override NPCType GetNPCType()
        {
            if (Sheet == null)
            {
                return NPCType.Unkown;
            }
            // The sheet's type string is matched exactly: "Monster" gives Monster, "NPC" gives
            // FuncNpc, anything else Unkown.
            if (Sheet.NpcType == "Monster")
            {
                return NPCType.Monster;
            }
            return Sheet.NpcType == "NPC" ? NPCType.FuncNpc : NPCType.Unkown;
        }

        public string GetShortName()
        {
            return Sheet == null ? string.Empty : Sheet.mShortName();
        }

        public string GetResourceName()
        {
            return Sheet == null ? string.Empty : Sheet.Resource;
        }

        public bool CanHarvest()
        {
            // Needs a sheet that marks it harvestable and an entity that is not dead.
            return Sheet != null && Sheet.mHarvestable && !EntityIsDead();
        }

        public bool IsHarvestMaterial()
        {
            return mEntityType == EntityType.Collection;
        }

        public override bool IsDelayRemove()
        {
            // Only dead monsters delay their removal; other NPCs do not.
            return IsMonster() && EntityIsDead();
        }

        public void SetRefurbishTick(uint tick)
        {
            mRefurbishTick = tick;
        }

        /// <summary>
        /// Shows the name of the sheet of that name over the NPC.
        /// </summary>
        public void SetHeadInfo(string sheetName)
        {
            NpcSheet sheet = Singleton<SheetManager>.GetInstance().GetSheetByName(sheetName) as NpcSheet;
            // Falls back to the raw name when no NpcSheet has that name.
            mName = sheet == null ? sheetName : sheet.mShortName();
            OnUpdateHeadInfo();
        }

        public override void OnRemoveOldEntity()
        {
            if (IsMonster())
            {
                // Unregisters before the base removal and passes on whether a scene change is
                // under way.
                Singleton<EntityVisibilityManager>.GetInstance().OnRemoveMonsterEntity(this, UserController.ScenceChanging);
            }
            base.OnRemoveOldEntity();
        }
    }
}
