/*
 * Holds the state of one gem slot as GemSlotManager.Load fills it from a server entry: its type
 * row, its index within that row, whether it is enabled or unlockable, and the sheet id of the gem
 * set in it. The Get methods return the same values, with the type converted to TGemSlotType and
 * the index narrowed to byte for event parameters and lookups.
 */
using Common;

namespace FenteDex
{
    class GemSlot
    {
        //插槽类型镶嵌宝石的类型/*攻击/敏捷，防御/敏捷，生命/命中宝石插槽类型（装备上的槽 和 包裹槽的类型为宝石的类型）*/
	    private uint mType;

        //插槽的索引，区分插槽类型的槽
        private uint mIndex;

        //该插槽是否可用
        private bool mEnable;

        //该插槽是否是可解锁的
        private bool mUnLockable;

	    //镶嵌在该插槽上宝石的id
	    private uint mSheetid;

        public GemSlot()
        {
        }

        public uint Type
        {
            get { return mType; }
            set { this.mType = value; }
        }

        public uint Index
        {
            get { return mIndex; }
            set { this.mIndex = value; }
        }

        public bool Enable
        {
            get { return mEnable; }
            set { this.mEnable = value; }
        }

        public bool UnLockable
        {
            get { return mUnLockable; }
            set { this.mUnLockable = value; }
        }

        public uint Sheetid
        {
            get { return mSheetid; }
            set { this.mSheetid = value; }
        }

        public TGemSlotType GetGemSlotType()
		{
            return (TGemSlotType)Type;
		}

        /// <summary>
        /// Narrowing keeps only the low 8 bits, but Load only stores indices below 6, so nothing is
        /// lost for slots it fills.
        /// </summary>
        public byte GetIndex()
		{
            return (byte)Index;
		}

        public bool GetEnable()
        {
            return Enable;
        }

        public uint GetSheetID() 
		{	
            return Sheetid;
        }

        public bool GetUnLockable() 
		{	
            return UnLockable;
        }
    }
}
