/*
 * Holds the client-side state of a nine-entry level track and turns it into display and cost data
 * read from the sheet tables. receiveXiuxianAllInfo fills mXiuxianInfo from a network stream at
 * login, getNewXiuxianDetail swaps in single updated entries, and the level-up methods adjust
 * entries locally. Lookups such as getXiuxianShowInfo and getLineLevelUpItem turn an entry's
 * level, point count and line quality into row indexes of the Xiuxian, advance and level-request
 * sheets. getClearCDNeedMoney reads a cost from the stream and sends the clear request either at
 * once or through a consume prompt. OnUpdate counts cutdownTime down once per second.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using System.Xml.Serialization;
using Assets.Scripts.Logic.Utility;

namespace FenteDex
{
    class XiuxianManager : Singleton<XiuxianManager>
    {
		#region member
        /// <summary>
        /// Points per level. It caps mPointCount in pointLevelUp(byte) and is the row stride per
        /// line quality in getXiuxianShowInfo, where 9 rows times 5 qualities gives the 45-row
        /// block per level.
        /// </summary>
        private const byte PER_LEVEL_POINT_COUNT = 9;//每层探查的点数

		/// <summary>
		/// One entry per level, filled in stream order by receiveXiuxianAllInfo. Lookups search it
		/// by mXiuxianLevel rather than by position.
		/// </summary>
		private List<SubXiuxianDetail> mXiuxianInfo = new List<SubXiuxianDetail>();

		/// <summary>
		/// Selects the entry that pointLevelUp(TXiuxianLevel), lineLevelUp, getRequestZheniValue
		/// and getRequestMoneyValue work on. Clear puts it back to FANREN.
		/// </summary>
		public TXiuxianLevel mCurrentXiuxianLevel = TXiuxianLevel.FANREN;

        /// <summary>
        /// Last cost read by getClearCDNeedMoney, kept so it can be passed to the consume prompt.
        /// </summary>
        private uint clearCDNeedMoney = 0;

        /// <summary>
        /// Remaining countdown in ticks. OnUpdate lowers it by one per elapsed second and stops at
        /// zero, so it never wraps below zero.
        /// </summary>
        public uint cutdownTime = 0;

        /// <summary>
        /// Seconds accumulated since the last countdown tick.
        /// </summary>
        private float beginTime = 0.0f;

        private bool firstOpen = true;

        private StringBuilderEx mStringBuiler = new StringBuilderEx();

		public List<PointConfig> mPointConfigList = new List<PointConfig>();
		#endregion

		#region API
		public byte getPerLevelPointLimit()
		{
			return PER_LEVEL_POINT_COUNT;  
		}


		/// <summary>
		/// Resets every field to its initial value, including firstOpen back to true.
		/// mPointConfigList is left as loaded.
		/// </summary>
		public void Clear()
		{
			cutdownTime = 0;
			beginTime = 0;
			mStringBuiler.Length = 0;
			mXiuxianInfo.Clear();
			mCurrentXiuxianLevel = TXiuxianLevel.FANREN;
            clearCDNeedMoney = 0;
            firstOpen = true;
		}

        //获取额外点数
        public int getExtraIncrementPoint(SubXiuxianDetail detail)
        {
            // Returns the line item's extra_attribute for this entry. Returns 0 when the entry is
            // null or getLineLevelUpItem gives null, for example at EPIC quality.
            int extraPoint = 0;
            if (detail == null)
            {
                return 0;
            }
            XiuxianLineLevelUpRequestItem lineItem = getLineLevelUpItem(detail);
            if (lineItem == null)
            {
                return 0;
            }
            extraPoint = lineItem.extra_attribute;
            return extraPoint;
        }
	    

		public T3Sheets.XiuxianSheet getXiuxianSheet()
		{
			return Singleton<SheetManager>.GetInstance().GetSheetByName(xyjClient.Setting.XiuxianInfoSheetName)
                as T3Sheets.XiuxianSheet;
		}

        
        //点探查升级(不包括探查线升级)
		public void pointLevelUp(TXiuxianLevel xiuxianlevel)
		{
		    // Matches on mCurrentXiuxianLevel and advances the first matching entry's point count
		    // by one. Null entries are skipped and the loop ends at the first match.
		    for (var i = 0; i < mXiuxianInfo.Count; ++i)
		    {
		        SubXiuxianDetail _detail = mXiuxianInfo[i];
		        if (_detail == null)
		        {
                    continue;   
		        }
		        if (_detail.mXiuxianLevel == (byte) mCurrentXiuxianLevel)
		        {
		            _detail.mPointCount++;
		            break;
		        }
		    }

		}

		public void lineLevelUp(TXiuxianLevel xiuxianLevel)
		{
            // Raising the line quality resets the point count to 0, so points start over under the
            // new quality. Only the entry for mCurrentXiuxianLevel changes.
            for( byte i = 0; i < mXiuxianInfo.Count; ++i)
            {
                SubXiuxianDetail _detail = mXiuxianInfo[i];
                if (_detail == null)
                {
                    continue;
                }
                if (_detail.mXiuxianLevel == (byte)mCurrentXiuxianLevel)
                {
                    _detail.mLineQuality++;
                    _detail.mPointCount = 0;
                    break;
                }
            }

		}

        public int getRequestZheniValue()
        {
            // Chains the current-level entry, its show info, then mRequestZhenqi. Any missing link
            // yields 0, the same as a real zero cost. getRequestMoneyValue below follows the same
            // chain for mRequestMoney.
            int zhenqi = 0;
            SubXiuxianDetail detail = getSubXiuxianDetail(mCurrentXiuxianLevel);
            if (detail == null)
            {
                return 0;
            }
            XiuxianShowInfo info = getXiuxianShowInfo(detail);
            if (info == null)
            {
                return 0;
            }
            zhenqi = info.mRequestZhenqi;
            return zhenqi;
        }

        public int getRequestMoneyValue()
        {
            int money = 0;
            SubXiuxianDetail detail = getSubXiuxianDetail(mCurrentXiuxianLevel);
            if (detail == null)
            {
                return 0;
            }
            XiuxianShowInfo info = getXiuxianShowInfo(detail);
            if (info == null)
            {
                return 0;
            }
            money = info.mRequestMoney;
            return money;
        }

        public void getClearCDNeedMoney(ref ZenraLix.BitMemStream impluse)
        {
            // The cost is read from the stream first, so the value handed to the consume prompt is
            // this message's cost.
            impluse.Serial(ref clearCDNeedMoney);
            // With an active VIP card the clear request is sent at once. Otherwise WantConsume
            // receives the cost and sureToClearCD, which sends the same request.
            if (FenteDex.Singleton<VipManager>.GetInstance().GetVipCardActived())
            {
                T3MsgHandle.MsgXiuxian.sureToClearCD();
            }
            else
            {
                Singleton<VItemManager>.GetInstance().WantConsume(Common.TConsumeFunction.ClearXiuxianCd, (int)clearCDNeedMoney, sureToClearCD);
            }
        }

        private void sureToClearCD()
        {
            T3MsgHandle.MsgXiuxian.sureToClearCD();
        }

	    public void LoadXiuxianPointConfig(byte[] bytes)
	    {
            // The bytes are decoded as UTF-8 before XML deserialization into the point list.
            string xiuxianPointXml = System.Text.Encoding.UTF8.GetString(bytes);
            try
            {
                mPointConfigList = GenericXmlSerializer.ReadFromXmlString<List<PointConfig>>(xiuxianPointXml);
            }
            catch (Exception e)
            {
                // On a parse failure only a warning is logged, and mPointConfigList keeps its
                // previous contents.
                Debug.LogWarning(e.Message);
            }
	    }

	    public T3Sheets.XiuxianAdvanceSheet getXiuxianAdvanceSheet()
		{
			return Singleton<SheetManager>.GetInstance().GetSheetByName(xyjClient.Setting.XiuxianAdvanceSheetName) 
                as T3Sheets.XiuxianAdvanceSheet;
		}

		public T3Sheets.XiuxianLevelRequestSheet getXiuxianLeveReq()
		{
			return Singleton<SheetManager>.GetInstance().GetSheetByName(xyjClient.Setting.XiuxianLeveReqSheetName) 
                as T3Sheets.XiuxianLevelRequestSheet;
		}

		//层升级
		public void pointLevelUp(byte xiuxianLevel)
		{
		    for (byte i = 0; i < mXiuxianInfo.Count; ++i)
		    {
		        if (mXiuxianInfo[i].mXiuxianLevel == xiuxianLevel)
		        {
		            // Refuses to go past PER_LEVEL_POINT_COUNT. A count of 9 would become 10, so
		            // the method returns with nothing changed; a count of 8 becomes 9.
		            if (mXiuxianInfo[i].mPointCount + 1 > PER_LEVEL_POINT_COUNT)
		            {
                        return;
		            }
		            mXiuxianInfo[i].mPointCount++;
                    return;
		        }
		    }
		}


		/// <summary>
		/// Builds display data for one entry from a sheet row picked by its level, line quality and
		/// point count, plus the extra values from getLineLevelUpItem. Returns null when the entry,
		/// sheet, definition or row is missing.
		/// </summary>
		public XiuxianShowInfo getXiuxianShowInfo(SubXiuxianDetail detail)
		{
			if (detail == null)
			{
				return null;     
			}
            XiuxianLineLevelUpRequestItem lineItem = getLineLevelUpItem(detail);
            if (lineItem == null)
            {
                // A missing line item is replaced by a default one, so the extra fields below
                // become 0 instead of aborting.
                lineItem = new XiuxianLineLevelUpRequestItem();
            }
			int index = 0;
		    // Quality 5 with a full 9 points is the one state whose general formula lands on the
		    // first row of the next level block, so it reads the row before instead.
		    if (detail.mLineQuality == 5 && detail.mPointCount == PER_LEVEL_POINT_COUNT)
		    {
		        // Example at level 1: 4*9 + 9 + 0 - 1 = 44, the last row of the 45-row block,
		        // instead of 45, the first row of level 2.
		        index = (detail.mLineQuality - 1)*9 + detail.mPointCount + (detail.mXiuxianLevel -1)*45 -1;
                }
		    else
		    {
                // Rows run level by level, 45 per level and 9 per quality. Example: level 2,
                // quality 3, 4 points gives 2*9 + 4 + 45 = 67.
                index = (detail.mLineQuality - 1) * 9 + detail.mPointCount + (detail.mXiuxianLevel - 1) * 45;
            }

			T3Sheets.XiuxianSheet sheet = getXiuxianSheet();
			if (sheet == null)
			{
				return null;
			}
			T3Sheets.DfnXiuxian xiuxianDfn = sheet.GetXiuxianInfo();
			if (xiuxianDfn == null)
			{
				return null;
			}
			XiuxianShowInfo info = getXiuxianShowInfo(xiuxianDfn, index);
			if (info == null)
			{
				return null;
			}
            // Because the final state reads the previous row, that row's mIncrementPoint is added
            // into mAllAttribute.
            if (detail.mLineQuality == 5 && detail.mPointCount == PER_LEVEL_POINT_COUNT)
            {
                info.mAllAttribute += info.mIncrementPoint;
            }
            info.mExtraAttribute = lineItem.extra_attribute;
            info.mExtraPropertype = lineItem.extra_property;
			return info;
		}

		private XiuxianShowInfo getXiuxianShowInfo(T3Sheets.DfnXiuxian xiuxianDfn, int index)
		{
			// Indexes that are negative or past the table yield null instead of throwing.
			if (index >= xiuxianDfn.XiuxianDetail.Length || index < 0)
			{
				return null;
			}
			XiuxianShowInfo info = null;
			if (xiuxianDfn.XiuxianDetail[index] != null)
			{
				 // A fresh object is built per call, so getXiuxianShowInfo(detail) can change its
				 // fields without touching the sheet data.
				 info = new XiuxianShowInfo();
				info.mRequestMoney = xiuxianDfn.XiuxianDetail[index].Request_monty;
				info.mRequestZhenqi = xiuxianDfn.XiuxianDetail[index].Request_zhenqi;
				info.mCutDownTime = xiuxianDfn.XiuxianDetail[index].Cut_down_time;
				info.mIncrementPoint = xiuxianDfn.XiuxianDetail[index].Increment_point;
				info.mIncrementProperty = xiuxianDfn.XiuxianDetail[index].Increment_property;
				info.mAllAttribute = xiuxianDfn.XiuxianDetail[index].All_attribute;
			}
			return info;
		}

        //购买探查线请求配置
		public XiuxianLineLevelUpRequestItem getLineLevelUpItem(SubXiuxianDetail detail)
		{
			if (detail == null)
			{
				return null;
			}
			// EPIC quality yields null, so callers such as getExtraIncrementPoint treat it as
			// having no extra values.
			if (detail.mLineQuality == (byte)TXiuxianQuality.EPIC)
			{
				return null;
			}
			T3Sheets.XiuxianAdvanceSheet advanceSheet = getXiuxianAdvanceSheet();
			if (advanceSheet == null)
			{
				return null;
			}
			int index = 0;
			// The advance sheet has 4 rows per level, and for level 1 both branches give quality -
			// 1. Example: level 3, quality 2 gives 2*4 + 1 = 9.
			if (detail.mXiuxianLevel == 1)
			{
				index = detail.mLineQuality - 1;
			}
			else
			{
				index = (detail.mXiuxianLevel - 1) * 4 + detail.mLineQuality - 1;
			}
			// A quality of 0 on level 1 makes the index -1, which is rejected here.
			if (index < 0)
			{
				return null;
			}
			T3Sheets.DfnXiuxianAdvance advanceData = advanceSheet.GetXiuxianAdvance();
			if (advanceData == null)
			{
				return null;
			}
			T3Sheets.DfnXiuxianAdvanceDetail[] detailInfo = advanceData.XiuxianAdvanceDetail;
			if (detailInfo == null)
			{
				return null;
			}
			XiuxianLineLevelUpRequestItem requestItem = new XiuxianLineLevelUpRequestItem();
            // If the table has no row at index, an item with zero values and no request items is
            // returned rather than null.
            if(detailInfo.Length >= index + 1){
                
                requestItem.request_money = detailInfo[index].Request_money;
                requestItem.request_zhenqi = detailInfo[index].Request_zhenqi;
                requestItem.extra_attribute = detailInfo[index].Extra_increment_point;
                // MUSK quality takes its extra_property from the previous row, index - 1.
                if (detail.mLineQuality == (byte)TXiuxianQuality.MUSK)//金色探查线拿上一级的增加属性
                {
                    requestItem.extra_property = detailInfo[index - 1].Extra_increment_property;
                }
                else
                {
                    requestItem.extra_property = detailInfo[index].Extra_increment_property;
                }
                // A row without request items makes the whole lookup null, discarding the values
                // already copied.
                if (detailInfo[index].XiuxianRequestItem == null || detailInfo[index].XiuxianRequestItem.Length == 0)
                {
                    return null;
                }
                for (int i = 0; i < detailInfo[index].XiuxianRequestItem.Length; ++i)
                {
                    XiuxianRequestItem equaltItem;
                    equaltItem = new XiuxianRequestItem();
                    equaltItem.count = detailInfo[index].XiuxianRequestItem[i].Count;
                    equaltItem.sheetName = detailInfo[index].XiuxianRequestItem[i].Request_sheetname;
                    requestItem.items.Add(equaltItem);
                }
            }
			return requestItem;
		}

        //根据层等级获取需要人物等级
        public int getRequestLevelByXiuxianLevel(TXiuxianLevel xiuxianLevel)
        {
            int request_level = 0;
            T3Sheets.XiuxianLevelRequestSheet xiuxianRequestSheet = getXiuxianLeveReq();
            if (xiuxianRequestSheet == null)
            {
                return 0;
            }
            T3Sheets.DfnXiuxianLevelReq requestData = xiuxianRequestSheet.getXiuxianLeveReqInfo();
            if(requestData == null)
            {
                return 0;
            }
            // The enum value is used as a one-based row number: a value of 3 reads row 2.
            request_level = requestData.XiuxianReqDetail[(byte)xiuxianLevel-1].RequestLeve; 
            return request_level;
            
        }
		#endregion

		#region XiuxianInfoIO
		//登陆时接受到探查点数信息
        public void receiveXiuxianAllInfo(ref ZenraLix.BitMemStream impluse)
		{
            // The list is rebuilt from scratch, so entries from an earlier login do not remain.
            mXiuxianInfo.Clear();
            // Reads exactly nine entries, with i running from 1 to 9. The stream must hold that
            // many in sequence.
            for (int i = 1; i != 10; ++i)
            {
                SubXiuxianDetail detail = new SubXiuxianDetail();
                detail.serialXiuxianInfo(ref impluse);
                mXiuxianInfo.Add(detail);
            }
            // Listeners are told only after all nine entries are in place.
            RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEXIUXIANINFOREADY);
		}

		public List<SubXiuxianDetail> getAllXiuxianInfo()
		{
			return mXiuxianInfo;
		}

		public SubXiuxianDetail getSubXiuxianDetail(TXiuxianLevel xiuxianLevel)
		{
			int size = mXiuxianInfo.Count;
			for (int i = 0; i < size; ++i)
			{
				if (mXiuxianInfo[i].mXiuxianLevel == (byte)xiuxianLevel)
				{
					return mXiuxianInfo[i];
				}
			}
			return null;
		}
		
		//探查或探查线升级后收到服务器下发消息
		public void getNewXiuxianDetail(ref ZenraLix.BitMemStream impluse)
		{
            // The incoming entry replaces the one with the same level. If no level matches it is
            // dropped, and the list never grows here.
            SubXiuxianDetail detail = new SubXiuxianDetail();
            detail.serialXiuxianInfo(ref impluse);
			for (int i = 0; i < mXiuxianInfo.Count; ++i)
			{
				if (mXiuxianInfo[i].mXiuxianLevel == detail.mXiuxianLevel)
				{
					mXiuxianInfo[i] = detail;
					break;
				}
			}
		}

        public void setFirstOpen(bool isOpen)
        {
            this.firstOpen = isOpen;
        }

        public bool getFirstOpen()
        {
            return firstOpen;
        }

        
        //更新倒计时
        public void OnUpdate()
        {
            beginTime += Time.deltaTime;
            // Once more than one second has built up, the total is set back to 0 rather than
            // reduced by one second, so the excess is not carried over. Frames of 0.4 s reach 1.2
            // on the third frame, count one tick, and start again from 0.
            if (beginTime > 1.0f)
            {
                beginTime = 0.0f;
                if (cutdownTime > 0)
                {
                    --cutdownTime;
                }
            }
        }

        #endregion

    }

	/// <summary>
	/// One level's state as sent by the server: level, point progress and line quality, each a
	/// byte.
	/// </summary>
	class SubXiuxianDetail
	{
        public SubXiuxianDetail()
		    {
		    }
        public byte mXiuxianLevel = (byte)TXiuxianLevel.FANREN;
        	
        public byte mPointCount = 0;    //探查进度
        
        public byte mLineQuality = (byte)TXiuxianQuality.COMMON; //探查线等级
		/// <summary>
		/// Serializes the three fields in the fixed order level, point count, line quality. This
		/// order must match the stream layout.
		/// </summary>
		public void serialXiuxianInfo(ref ZenraLix.BitMemStream msg)
		{
			msg.Serial(ref mXiuxianLevel);
			msg.Serial(ref mPointCount);
			msg.Serial(ref mLineQuality);
		}
	}

	//修仙界面需要显示的信息
	class XiuxianShowInfo
	{
		public int mRequestZhenqi = 0;
		public int mRequestMoney = 0;
		public uint mIncrementProperty = 0;
		public int mIncrementPoint = 0;
        public int mAllAttribute = 0;//探查点完成所获得属性
        public int mCutDownTime = 0;
        /// <summary>
        /// Filled from the line item's extra_attribute and extra_property by
        /// getXiuxianShowInfo(detail). They are 0 when no line item exists.
        /// </summary>
        public int mExtraAttribute = 0;
        public uint mExtraPropertype = 0;//额外的加点属性

	}

	//探查线升级请求配置
	class XiuxianLineLevelUpRequestItem
	{
		public int request_money;
        public int request_zhenqi;
        public int extra_attribute;
        public uint extra_property;
        /// <summary>
        /// Request items copied from the advance sheet row. The list stays empty when the row index
        /// is past the table.
        /// </summary>
        public List<XiuxianRequestItem> items = new List<XiuxianRequestItem>();
	}

    /// <summary>
    /// Deserialized as a list from XML by LoadXiuxianPointConfig, one x and y pair per entry.
    /// </summary>
    public class PointConfig
    {
        public float x;
        public float y;
    }
}
