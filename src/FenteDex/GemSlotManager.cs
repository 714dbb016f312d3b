/*
 * Keeps the client copy of gem slot states in a jagged table indexed by slot type and slot index.
 * Load fills it from a PBGemStateResponse, and the lookup and counting methods read it. Clear
 * empties it and Init only calls Clear, while Load creates rows and slots as needed and sets
 * mInited. After loading, a one-entry response raises GEGemSlotChanged with that slot's fields,
 * and any other size raises GEGemStateChange. It also supplies display text (localized gem
 * property names, money image markup, a cached list of attribute labels) and remembers a current
 * slot and sheet that callers set.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using ZentaRix;
using T3Sheets;

namespace FenteDex
{
    class GemSlotManager : Singleton<GemSlotManager>
    {
        public const uint MaxGemSlotCount = 52;
        private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

        /// <summary>
        /// Set true at the end of every Load, even one with an empty state list, and false again by
        /// Clear.
        /// </summary>
        public bool mInited = false;
        /// <summary>
        /// These three are set together by SetCurGemInfo and returned unchanged by the GetCur
        /// methods; nothing here checks them against the table.
        /// </summary>
        private TGemSlotType mCurType;
        private byte mCurIndex = 12;
	    private ItemSheet mCurSheet;

        //保存属性对应的文字图
        private List<string> mGemAttributeText;
        
        //宝石格子 2dim array  TGemSlotType::EGSTEquip  IndexData
        //we cant write like this:GemSlot[][] mGemSlotMatrix = new GemSlot[(int)TGemSlotType.EGSTEnd][6]; 
        //define a ref type, then new obj.
        protected GemSlot[][] mGemSlotMatrix = new GemSlot[12][];

        //给宝石属性现实图片用，宝石名 ＊ 值
        static Dictionary<string, int> ha;

        public GemSlotManager()
        {
        }

        public void Init()
        {
            // Init does nothing beyond Clear, so mInited stays false until the next Load.
            Clear();
        }

        public void Clear()
        {
            // Dropping a row discards all of its slots; Load rebuilds them from the next response.
            for (int i = 0; i < mGemSlotMatrix.Length; ++i)
            {
                mGemSlotMatrix[i] = null;
            }
            mGemSlotMatrix.Initialize();
            mInited = false;
        }

        /// <summary>
        /// Merges server entries into the table: slots not listed keep their previous values, so a
        /// one-entry response updates a single slot. Entries with a type at or past the row count,
        /// or an index of 6 or more, are skipped. Example: gem_type 2, gem_index 3 creates row 2 if
        /// missing, then slot [2][3], and copies all five fields into it.
        /// </summary>
        public void Load(PBGemStateResponse pbState)
        {
            int count = pbState.statelist.Count;
            uint gemSlotType = 0;
            uint gemSlotIndex = 0;
            for (int i = 0; i < count; i++)
            {
                gemSlotType = pbState.statelist[i].gem_type;
                gemSlotIndex = pbState.statelist[i].gem_index;
                if (gemSlotType >= (uint)mGemSlotMatrix.Length || gemSlotIndex >= 6)
                {
                    continue;
                }
                if (mGemSlotMatrix[(int)gemSlotType] == null)
                {
                    mGemSlotMatrix[(int)gemSlotType] = new GemSlot[6];
                }
                if (mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex] == null)
                {
                    mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex] = new GemSlot();
                }
                this.mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex].Type = gemSlotType;
                this.mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex].Index = gemSlotIndex;
                this.mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex].Enable = pbState.statelist[i].gem_enable;
                this.mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex].UnLockable = pbState.statelist[i].gem_unlockable;
                this.mGemSlotMatrix[(int)gemSlotType][(int)gemSlotIndex].Sheetid = pbState.statelist[i].gem_sheet;
            }
            // gemSlotType and gemSlotIndex still hold the last entry read, so with one entry they
            // name it; the bounds and null checks are repeated because that entry may have been
            // skipped in the loop.
            if (count == 1)
            {
                if (gemSlotType < (uint)mGemSlotMatrix.Length && gemSlotIndex < 6
                    && mGemSlotMatrix[(int)gemSlotType] != null && mGemSlotMatrix[(int)gemSlotType][gemSlotIndex] != null)
                {
                    // AddEvent may return null, and then no parameters are attached. Parameters go
                    // in as type, index, enable, unlockable and sheet id, so a listener reading
                    // them by position gets that order.
                    ClientEvent ev = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGemSlotChanged);
                    if (ev != null)
                    {
                        ev.SetID(GameEventID.GEGemSlotChanged);
                        ev.AddParameter(mGemSlotMatrix[(int)gemSlotType][gemSlotIndex].GetGemSlotType());
                        ev.AddParameter(mGemSlotMatrix[(int)gemSlotType][gemSlotIndex].GetIndex());
                        ev.AddParameter(mGemSlotMatrix[(int)gemSlotType][gemSlotIndex].GetEnable());
                        ev.AddParameter(mGemSlotMatrix[(int)gemSlotType][gemSlotIndex].GetUnLockable());
                        ev.AddParameter(mGemSlotMatrix[(int)gemSlotType][gemSlotIndex].GetSheetID());
                    }
                }
            }
            else
            {
                // With zero or several entries the event carries no slot data; the updated table
                // itself holds the new state.
                ClientEvent ev = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGemStateChange);
            }
            mInited = true;
        }

        /// <summary>
        /// Only the row is null-checked here. The caller must pass a type below 12 and an index
        /// below 6, and a slot the server never sent comes back as null.
        /// </summary>
        public GemSlot GetGemSlot(TGemSlotType type,byte index)
        {
            if (mGemSlotMatrix[(int)type] == null) return null;
            return mGemSlotMatrix[(int)type][index];
        }

        /// <summary>
        /// A missing row or slot counts as disabled, so this gives false for any slot Load has not
        /// yet seen.
        /// </summary>
        public bool GemSlotEnable(TGemSlotType type, byte index)
		{
		    if (mGemSlotMatrix[(int)type] == null || mGemSlotMatrix[(int)type][index] == null)
				return false;
		    return mGemSlotMatrix[(int)type][index].Enable;
		}

        /// <summary>
        /// Counts slots whose stored type equals type, that are enabled, and whose sheet id
        /// resolves to an item sheet of type Gem. Example: three enabled slots of that type, one
        /// holding a sheet id with no item sheet, give 2.
        /// </summary>
        public int GetGemCount(TGemSlotType type)
        {
            int count = 0;
            for (int i = 0; i < 12; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (mGemSlotMatrix[i] == null || mGemSlotMatrix[i][j] == null)
                        continue;
                    if (mGemSlotMatrix[i][j].GetGemSlotType() != type || mGemSlotMatrix[i][j].GetEnable() == false)
                        continue;
                    var gemItem = SheetManager.GetInstance().GetItemSheet(mGemSlotMatrix[i][j].GetSheetID());
                    if (gemItem == null)
                        continue;
                    if (gemItem.m_ItemType != TItemType.Gem)
                        continue;
                    ++count;
                }
            }
            return count;
        }

        /// <summary>
        /// Maps each of the ten gem types to a localized static string; any other value gives an
        /// empty string.
        /// </summary>
        public string GetGemPropertyName(TGemType gemType)
        {
            switch (gemType)
            {
                case TGemType.PhysicalAttack:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyAttack");

                case TGemType.MagicAttack:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagAttack");

                case TGemType.PhysicalDefence:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyDef");

                case TGemType.MagicDefence:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagDef");

                case TGemType.PhysicalDodge:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyDog");

                case TGemType.MagicDodge:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagDog");

                case TGemType.PhysicalAccurate:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyAcr");

                case TGemType.MagicAccurate:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagAcr");

                case TGemType.HP:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("HP");

                case TGemType.MP:
                    return T3StringManager.StringManagerParser.instance().GetStaticStringVal("MP");

                default:
                    return "";
            }
        }

        //取得相应钱的图片标记
        public string GetMoneyImage(string moneyType)
        {
            // Maps a money type name to inline image markup; BoundMoney and any unknown name give
            // an empty string.
            switch (moneyType)
            {
                case "BoundYuanbao":
                    return "<I=1,30,30>#item_1:red</I>";

                case "UnboundYuanbao":
                    return "<I=1,30,30>#item_1:bule</I>";

                case "BoundMoney":
                    return "";

                case "UnboundMoney":
                    return "<I=1,30,30>#item_1:tongqian</I>";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Leaving out itemSheet stores null, which clears any sheet set by an earlier call.
        /// </summary>
        public void SetCurGemInfo(TGemSlotType curType, byte curIndex, ItemSheet itemSheet = null)
        {
            mCurType = curType;
            mCurIndex = curIndex;
            mCurSheet = itemSheet;
        }
        /// <summary>
        /// Narrows the stored enum to byte.
        /// </summary>
        public byte GetCurGemSlotType()
        {
            return (byte)mCurType;
        }
        public byte GetCurGemIndex()
        {
            return mCurIndex;
        }
        public ItemSheet GetCurGemItemSheet()
        {
            return mCurSheet;
        }

        //取得宝石属性初始化文本

        public List<string> GetGemAttributeText()
        {
            // Builds the list on first use and keeps it, so every later call returns the same
            // instance, and a caller that changes it changes the cached copy.
            if (mGemAttributeText == null)
            {
                mGemAttributeText = new List<string>();
                SetGemAttributeText(mGemAttributeText);
            }
            return mGemAttributeText;
        }
        //保存属性对应的文字图
        public void SetGemAttributeText(List<string> mGemAttributeText)
        {
            //宝石镶嵌宝石有5种属性: 攻击宝石 防御宝石 生命宝石 命中宝石 闪避宝石
            //1 攻击宝石-物理攻击宝石
            string str = string.Empty;
            // Appends ten labels in the fixed order of the numbered comments. The parameter hides
            // the field, so this fills whatever list is passed, and calling it again on the same
            // list adds the labels a second time.
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhysicalAttack");
            mGemAttributeText.Add(str);

            //2 攻击宝石-法术攻击宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagicAttack");
            mGemAttributeText.Add(str);

            //3 防御宝石-物理防御宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhysicalDefence");
            mGemAttributeText.Add(str);

            //4 防御宝石-法术防御宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagicDefence");
            mGemAttributeText.Add(str);

            //5 闪避宝石-物理闪避宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhysicalDodge");
            mGemAttributeText.Add(str);

            //6 闪避宝石-法术闪避宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagicDodge");
            mGemAttributeText.Add(str);

            //命中宝石-物理命中宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhysicalAccurate");
            mGemAttributeText.Add(str);

            //命中宝石-法术命中宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagicAccurate");
            mGemAttributeText.Add(str);

            //生命宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MaxHP");
            mGemAttributeText.Add(str);

            //魔法宝石
            str = T3StringManager.StringManagerParser.instance().GetStaticStringVal("MaxMP");
            mGemAttributeText.Add(str);
        }

        //客户端向GameServer发送所有宝石格子请求
        public void SendGemStateRequest()
        {
            // Forwards to T3MsgHandle.MsgGem and changes no local state; the table stays as it is
            // until Load runs.
            T3MsgHandle.MsgGem.SendGemStateRequest();
        }
    } // GemSlotManager

}//FenteDex
