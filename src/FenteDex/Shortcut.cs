/*
 * Binds each shortcut-bar entry to a branch of the server database and turns changes in that
 * branch into display state and callbacks. Build registers a ShortcutDBObserver on the branch and
 * caches handles for the sheet, slot-parameter and count leaves. Each later branch update runs
 * UpdateChanges, which rereads those leaves and resolves the sheet into an item or a skill phrase
 * with an atlas and icon. It then fires OnShortcutChanged. OnSpring acts on the cached type: a
 * phrase makes the user entity attack with the slot, and an item is used from the inventory or
 * bought and used through a trade message.
 */
using ZenraLix;
using T3Sheets;
using Common;

namespace FenteDex
{
    /// <summary>
    /// Adapts the database's per-node Update into a parameterless callback; the node argument is
    /// not passed on.
    /// </summary>
    public class ShortcutDBObserver : IPropertyObserver
    {
        public delegate void UpdateChanges();
        public UpdateChanges OnUpdateChanges;

        public override void Update(int node)
        {
            if (OnUpdateChanges != null)
            {
                OnUpdateChanges();
            }
        }

        public override void Clear()
        {
            // Detaching the callback here lets the database keep the observer without reaching the
            // shortcut any more.
            OnUpdateChanges = null;
        }
    }
    public class Shortcut
    {
        private const float  mItemSpringLeastInterval   = 2f;
	    /// <summary>
	    /// Set to Time.time each time a phrase or item shortcut is sprung; Clear puts it back to 0.
	    /// </summary>
	    public float	     LastSpringTime;
	    /// <summary>
	    /// Sentinel slot value meaning nothing is assigned; Clear restores it.
	    /// </summary>
	    private const short INVALID_SHORTCUT_PARAM      = 999;
        private T3Sheets.EntitySheet.SheetType mShortcutType;
        private int mShortcutIndex;
        public delegate void ShortcutChanged();
        public delegate void UseItem();
        public delegate void CDTimeChanged(float maxTime, float curTime, bool isGroupCD = false);
        public delegate void CostValidate(bool validate);
        public ShortcutChanged OnShortcutChanged;
        public UseItem OnUseItem;
        public CDTimeChanged OnCDTimeChanged;
        public CostValidate OnCostValidate;
        /// <summary>
        /// Holds a database leaf handle, not the sheet id itself; the id is read through
        /// GetValue32(mSheetID). mSlotParam and mNumLeaf are handles in the same way.
        /// </summary>
        public int mSheetID = 0;
        private short mSlot = INVALID_SHORTCUT_PARAM;
        private int mSlotParam = 0;
        private int mNumLeaf = 0;
        private string mAtlas = string.Empty;
        private string mIcon = string.Empty;
        /// <summary>
        /// ShortcutManager.OnUpdate counts this down by the elapsed time each tick and stops it at
        /// 0.
        /// </summary>
        public float ItemCDTime = 0f;

        private ShortcutDBObserver mShortcutDBObserver = new ShortcutDBObserver();

        public Shortcut() { }

        public EntitySheet.SheetType ShortcutType
        {
            get { return this.mShortcutType; }
        }

        public short Slot
        {
            get { return mSlot; }
        }

        public string Atlas
        {
            get { return mAtlas; }
        }

        public string Icon
        {
            get { return mIcon; }
        }

        public int ShortcutIndex 
        {
            get { return mShortcutIndex; }
        }

        /// <summary>
        /// Resets only the display state to an empty slot. Leaf handles, index and callbacks stay,
        /// so the next database update can fill the slot again.
        /// </summary>
        public void Clear()
        {
		    LastSpringTime      = 0;
		    mShortcutType       = EntitySheet.SheetType.Invalid;
		    mSlot               = INVALID_SHORTCUT_PARAM;
		    mAtlas              = string.Empty;
		    mIcon               = string.Empty;
	    }

        /// <summary>
        /// The observer stays registered with DBRoot, but with its callback and every shortcut
        /// delegate set to null, later updates reach no UI listener.
        /// </summary>
        public void Free()
        {
            Clear();
            if (mShortcutDBObserver != null)
            {
                mShortcutDBObserver.OnUpdateChanges = null;
            }
            OnShortcutChanged = null;
            OnUseItem = null;
            OnCDTimeChanged = null;
            OnCostValidate = null;
        }

        /// <summary>
        /// UpdateChanges, IsAutoSkill and OnSpring all read through the leaf handles cached here,
        /// so Build must run first. index is the database child number, which ShortcutIndex reports
        /// back.
        /// </summary>
        public void Build(int nodeBranch, int index)
        {
            DBRoot.GetInstance().AddBranchObserver(nodeBranch, mShortcutDBObserver);
		    mShortcutDBObserver.OnUpdateChanges = UpdateChanges;
		
		    mSheetID        = DBRoot.GetInstance().GetLeaf(nodeBranch, ":SHEET");
		    mSlotParam      = DBRoot.GetInstance().GetLeaf(nodeBranch, ":SLOT_PARAM");
		    mNumLeaf		= DBRoot.GetInstance().GetLeaf(nodeBranch, ":NUMBER");
		    mShortcutIndex	= index;
	    }

        public void UpdateChanges()
        {
            mSlot  = DBRoot.GetInstance().GetValue16(mSlotParam);
            int sheetID = DBRoot.GetInstance().GetValue32(mSheetID);
            short num = DBRoot.GetInstance().GetValue16(mNumLeaf);
            // The signed 32-bit leaf value is reinterpreted as an unsigned sheet id.
            EntitySheet entitySheet = SheetManager.GetInstance().GetSheetByID((uint)sheetID);

            if( entitySheet != null )
            {
			    if( entitySheet.mSheetType == EntitySheet.SheetType.Item )
			    {
                    ItemSheet itemSheet = entitySheet as ItemSheet;
                    this.mShortcutType = EntitySheet.SheetType.Item;
                    this.mAtlas = itemSheet.m_Atlas;
                    this.mIcon = itemSheet.m_SmallIcon;

                    // The event carries the slot and the current count, for example a slot with a
                    // count of 5.
                    ClientEvent clientEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEShortCutNumChanged);
                    if (clientEvent != null)
                    {
                        clientEvent.AddParameter(mSlot);
                        clientEvent.AddParameter(num);
                    }

                    // The three special slot parameters copy the count into ShortcutManager's HP,
                    // MP and HP/MP totals. Any other slot only raises the event above.
                    if (mSlot == (ushort)Common.TYPE_SPECIAL_SHORTCUT_PARAM.HP_NUMBER_PARAM)
                    {
                        ShortcutManager.GetInstance().mHpNum = num;                       
                    }
                    if (mSlot == (ushort)Common.TYPE_SPECIAL_SHORTCUT_PARAM.MP_NUMBER_PARAM)
                    {
                        ShortcutManager.GetInstance().mMpNum = num;
                    }
                    if (mSlot == (ushort)Common.TYPE_SPECIAL_SHORTCUT_PARAM.HPMP_NUMBER_PARAM)
                    {
                        ShortcutManager.GetInstance().mHpMpNum = num;
                    }
			    }
                else if (entitySheet.mSheetType == EntitySheet.SheetType.Sphrase)
			    {
                    PhraseSheet phraseSheet = entitySheet as PhraseSheet;
                    // A sheet typed Sphrase that is not a PhraseSheet returns here without firing
                    // OnShortcutChanged, so the earlier type, atlas and icon stay.
                    if (phraseSheet == null)
                    {
                        return;
                    }
                    this.mShortcutType = EntitySheet.SheetType.Sphrase;
                    // The icon comes from the phrase's first brick. If that brick sheet is
                    // missing, the atlas and icon from before are kept.
                    BrickSheet brickSheet = SheetManager.GetInstance().GetBrickSheet(phraseSheet.Bricks[0]);
                    if (brickSheet != null)
                    {
                        this.mAtlas = brickSheet.Atlas;
                        this.mIcon = brickSheet.Icon;
                    }
			    }
			    else
			    {
				    // Any other sheet type resets the entry to empty, as a missing sheet does
				    // below. OnShortcutChanged still fires in both cases.
				    Clear();
			    }
		    }
		    else
		    {
			    Clear();
		    }

            if (OnShortcutChanged != null)
            {
                OnShortcutChanged();
            }
        }

        /// <summary>
        /// Resolves the sheet straight from the database rather than from the cached type, so it
        /// works before UpdateChanges has run. As a side effect it marks the entry as a phrase. It
        /// returns false for items, missing sheets and missing bricks.
        /// </summary>
        public bool IsAutoSkill() 
        {
            int sheetID = DBRoot.GetInstance().GetValue32(mSheetID);
            EntitySheet entitySheet = SheetManager.GetInstance().GetSheetByID((uint)sheetID);

            if (entitySheet != null)
            {
                if (entitySheet.mSheetType == EntitySheet.SheetType.Sphrase)
                {
                    PhraseSheet phraseSheet = entitySheet as PhraseSheet;
                    this.mShortcutType = EntitySheet.SheetType.Sphrase;
                    BrickSheet brickSheet = SheetManager.GetInstance().GetBrickSheet(phraseSheet.Bricks[0]);
                    if (brickSheet != null)
                    {
                        return brickSheet.AutoSkill;
                    }
                }
            }
            return false;
        }

        public void OnSpring(int level = 0, bool xpSkill = false)
        {
            UserEntity entity = EntityManager.GetInstance().GetUserEntity();
            if (entity == null)
            {
                return;
            }
            // level and xpSkill are passed on only on the phrase path; the item path ignores them.
            if (ShortcutType == EntitySheet.SheetType.Sphrase)
            {
                LastSpringTime = UnityEngine.Time.time;
                if (entity != null) 
                {
                    entity.AttackImpl(Slot, level, xpSkill);
                }
            }

            if(ShortcutType == EntitySheet.SheetType.Item)
            {
                uint sheetId = (uint)DBRoot.GetInstance().GetValue32(mSheetID);
                ItemSheet itemSheet = SheetManager.GetInstance().GetSheetByID(sheetId) as ItemSheet;
                string itemName = (itemSheet == null)?string.Empty:itemSheet.sheetID.Name;

                // The death check applies only to items; a phrase spring goes ahead while dead.
                if (entity.EntityIsDead())
                {
                    MessageCodeMgr.GetInstance().ShowMessage("OP_DENY_DEATH");
                    return;
                }

                // If UseItemBySheet returns false, a buy-and-use request is sent for the same
                // sheet id instead.
                if( !PlayerInvManager.GetInstance().UseItemBySheet( sheetId ) )
                {
                    T3MsgHandle.MsgTrade.SendBuyUse(sheetId);
                }

                // OnUseItem fires after either the inventory use or the buy request.
                if (OnUseItem != null)
                {
                    OnUseItem();
                }
                LastSpringTime      = UnityEngine.Time.time;
            }
        }
    }
}
