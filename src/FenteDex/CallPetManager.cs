/*
 * Tracks, for each TCallType, how many free pet summons remain and how long each free summon's
 * cooldown has left, sends summon requests through MsgMagicWeapon and parses the replies from a
 * BitMemStream. serialCallInfo fills both per-type arrays from a reply and resets the second
 * accumulator. OnUpdate then counts every cooldown down by one for each whole second of frame
 * time. A success reply stores the call type and the received items, then raises a
 * GECallPetSuccess client event. An expensive-summon tip reply refreshes the arrays and raises
 * GEExpensiveTip with its call type.
 */
using System;
using UnityEngine;
using ZentaRix;
using ZenraLix;
using T3Sheets;
using T3MsgHandle;
using Common;

namespace FenteDex
{
    class CallPetManager : Singleton<CallPetManager>
    {
        /// <summary>
        /// Remaining free summons per call type, indexed by (int)TCallType; in this class it is
        /// written only by serialCallInfo.
        /// </summary>
        private int[] mFreeCallPetTimes;

        /// <summary>
        /// Remaining cooldown per call type, lowered by one per accumulated second and held at 0
        /// once reached.
        /// </summary>
        private int[] mFreeCallPetCD;

        /// <summary>
        /// CallTypeCount is outside the valid type range, so GetCurCallType returns it until the
        /// first success reply sets a real type.
        /// </summary>
        private TCallType mCurCallType;

        private System.Collections.Generic.List<PBMsgItemQuantity> mItemQuantityList;

        /// <summary>
        /// Carries leftover frame time between OnUpdate calls; serialCallInfo zeroes it.
        /// </summary>
        private float mDeltaTime;

        public CallPetManager()
        {
            // Sizing both arrays by the count member gives one slot to each type value from 0 to
            // CallTypeCount-1.
            mCurCallType = TCallType.CallTypeCount;
            mFreeCallPetTimes = new int[(int)TCallType.CallTypeCount];
            mFreeCallPetCD = new int[(int)TCallType.CallTypeCount];

            mItemQuantityList = new System.Collections.Generic.List<PBMsgItemQuantity>();
        }

        public void OnUpdate()
        {
            mDeltaTime += Time.deltaTime;
            // Subtracting 1 keeps the fraction: 1.3s leaves 0.3s, so the next tick comes 0.7s
            // later. A frame longer than two seconds still consumes only one second per call.
            if (mDeltaTime >= 1.0f)
            {
                mDeltaTime -= 1.0f;

                for (int i = 0; i < (int)TCallType.CallTypeCount; ++i)
                {
                    // Cooldowns stop at 0 instead of going negative.
                    if (mFreeCallPetCD[i] > 0)
                        --mFreeCallPetCD[i];
                }
            }
        }

        public CallPetListSheet GetSheet()
        {
            // The sheet id comes from the client settings; the getters below return 0 or null when
            // no sheet is found.
            return Singleton<SheetManager>.GetInstance().GetCallPetListSheet(xyjClient.Setting.PetCallPetListSheet);
        }

        public int GetFreeCallCDTime(TCallType callType)
        {
            // A cast from an out-of-range int is rejected here and yields 0 instead of an index
            // exception.
            if ((int)callType >= (int)TCallType.CallTypeCount || (int)callType < 0)
                return 0;

            return mFreeCallPetCD[(int)callType];
        }

        /// <summary>
        /// Does one decrement step of every cooldown with no time check, so each call removes one
        /// unit.
        /// </summary>
        public void CountDownFreeCall()
        {
            for (int i = 0; i < (int)TCallType.CallTypeCount; ++i)
            {
                if (mFreeCallPetCD[i] > 0)
                    --mFreeCallPetCD[i];
            }
        }

        /// <summary>
        /// 获取免费剩余召唤次数
        /// </summary>
        /// <param name="callType">TCallType</param>
        /// <returns>免费剩余次数</returns>
        public int GetFreeCallTimes(TCallType callType)
        {
            if ((int)callType >= (int)TCallType.CallTypeCount || (int)callType < 0)
                return 0;

            return mFreeCallPetTimes[(int)callType];
        }

        public int GetFreeCallMaxTime(TCallType callType)
        {
            if ((int)callType >= (int)TCallType.CallTypeCount || (int)callType < 0)
                return 0;

            // The maximum comes from the sheet rather than from a reply, so it is available before
            // any info reply has been parsed.
            CallPetListSheet listSheet = GetSheet();
            if (listSheet == null)
                return 0;

            return listSheet.GetFreeCallMaxTime(callType);
        }
        /// <summary>
        /// 界面显示用的资源文件
        /// </summary>
        /// <returns></returns>
        public string[] GetShowTable(TCallType callType)
        {
            // Returns null, not an empty array, for an invalid type or a missing sheet.
            if ((int)callType >= (int)TCallType.CallTypeCount || (int)callType < 0)
                return null;

            CallPetListSheet listSheet = GetSheet();
            if (listSheet == null)
                return null;
            return listSheet.GetShowTable(callType);
        }
        /// <summary>
        /// 请求召唤宠物信息
        /// </summary>
        public void RequestCallPetInfo()
        {
             // The request methods change no local state; counts and cooldowns change when a reply
             // is parsed.
             MsgMagicWeapon.SendRequestCallPetInfo();
        }
        /// <summary>
        /// 请求免费召唤宠物
        /// </summary>
        public void TryFreeCallPet(TCallType callType)
        {
             MsgMagicWeapon.SendTryFreeCallPet(callType);
        }
        /// <summary>
        /// 请求花费元宝召唤
        /// </summary>
        public void TryExpensiveCallPet(TCallType callType)
        {
            MsgMagicWeapon.SendTryExpensiveCallPet(callType);
        }
        /// <summary>
        /// 解析召唤宠物信息
        /// </summary>
        /// <param name="impulse"></param>
        public void GetCallPetInfo(ref BitMemStream impulse)
        {
            // The info reply body is the per-type cooldown/count block and nothing else.
            serialCallInfo(ref impulse);
        }
        /// <summary>
        /// 解析元宝召唤提示信息
        /// </summary>
        /// <param name="impulse"></param>
        public void GetExpensiveTip(ref BitMemStream impulse)
        {
            uint flag = 0;

            int callType = 0;

            int expensiveNum =0;

            // Read order must follow the message layout: flag, call type and cost come before the
            // call-info block.
            impulse.Serial(ref flag);
            impulse.Serial(ref callType);
            impulse.Serial(ref expensiveNum);
            serialCallInfo(ref impulse);
             // 加入消息处理事件
            ClientEvent ev = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEExpensiveTip);
        if (ev != null)
            ev.AddParameter(callType);

        }

        public uint[] GetPetItemList()
        {
            if (mItemQuantityList == null)
                return null;

            // Each entry expands into count copies of its sheet id, up to 10 slots, and unused
            // slots stay 0. Example: (id 7, count 3) and (id 9, count 9) give 7,7,7 followed by
            // seven 9s. The remaining two 9s are dropped.
            uint[] list = new uint[10];
            int index = 0;
            for (int i = 0; i < mItemQuantityList.Count; ++i)
            {
                // Stops once all ten slots are filled.
                if (index >= list.Length)
                    return list;

                PBMsgItemQuantity itemQuantity = mItemQuantityList[i];
                if (itemQuantity == null)
                    continue;

                // A null entry is skipped; a zero or negative count adds nothing.
                for (int k = 0; k < itemQuantity.count && index < list.Length; ++k)
                {
                    list[index] = itemQuantity.sheet_id;
                    ++index;
                }
            }

            return list;
        }

        /// <summary>
        /// 前端用来判断是免费召唤还是花费元宝召唤
        /// </summary>
        /// <returns></returns>
        public TCallType GetCurCallType()
        {
            return mCurCallType;
        }

        public void GetCallPetSuccess(ref BitMemStream impulse)
        {
            
            // Recreates the list if it is null, so the Clear below has a target.
            if (mItemQuantityList == null)
                mItemQuantityList = new System.Collections.Generic.List<PBMsgItemQuantity>();

            UInt32 type = 0;
            impulse.Serial(ref type);
            // The raw value is cast without a range check; GetCurCallType later returns it.
            mCurCallType = (TCallType)type;

            //---
            mItemQuantityList.Clear();
            UInt32 count = 0;
		    // Count-prefixed records, each made of a sheet id, a quantity and a bind bit.
		    impulse.Serial(ref count);	
		    for(UInt32 i = 0; i < count;++i)
		    {
                UInt32 sheetID = 0;
                int quantity = 0;
                bool isBind = false;

			    // The bind bit must still be read so the next record starts at the right position.
			    impulse.Serial(ref sheetID);	
			    impulse.Serial(ref quantity);	
			    impulse.SerialBit(ref isBind);

                PBMsgItemQuantity msgItem = new PBMsgItemQuantity();
                msgItem.sheet_id = sheetID;
                msgItem.count = quantity;
                mItemQuantityList.Add(msgItem);
		    }

            // 加入消息处理事件
            ClientEvent ev = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GECallPetSuccess);
            if (ev != null)
            {
                // The parameters are added in order: the raw type, then the item list.
                ev.SetID(GameEventID.GECallPetSuccess);

                ev.AddParameter(type);
                ev.AddParameter(mItemQuantityList);
            }

        }

        private void serialCallInfo(ref BitMemStream impulse)
        {
            // The per-type layout is cooldown then remaining count, in TCallType order, so
            // changing CallTypeCount changes how much is read.
            for (int i = 0; i < (int)TCallType.CallTypeCount; ++i)
            {
                impulse.Serial(ref mFreeCallPetCD[(int)i]);
                impulse.Serial(ref mFreeCallPetTimes[(int)i]);
            }

            // Zeroing the accumulator makes the first decrement after a refresh come one full
            // second later.
            mDeltaTime = 0;
        }
    }
}
