/*
 * Decides how the UI announces items the player receives. An XML config is parsed into two rule
 * lists. Notice rules map an operation id to the channels used for it, and Sift rules override
 * those channels for one specific item sheet under that operation. Once Init has subscribed to the
 * item-added event, each event's message is matched against these rules. Every matched channel
 * name is then turned into a reward tip or a GEADDITEM event. Free removes the subscription.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using Common;
using FenteDex;
using ZenraLix;
using T3Sheets;

/// <summary>
/// A Notice rule from the config. mShowChannel may name several channels separated by ';', and each
/// name is compared with the ItemAddTipsType names.
/// </summary>
public class ItemTipsInfo
{
    public int mOp_id;                        //每个物品操作的id
    public string mTipKey;                    //提示中的关键字

    //combine in a string, and divided by  ';'
    public string mShowChannel;               //在那个提示框显示, ConstantComon中有具体的频道

    public ItemTipsInfo()
    {

    }
}

/// <summary>
/// A Sift rule that applies only when both the operation id and the item sheet named by mSheetName
/// match.
/// </summary>
public class ItemSiftInfo
{
    public int mOp_id;
    public string mSheetName;
    //combine in a string, and divided by  ';'
    public string mShowChannel;               //在那个提示框显示, ConstantComon中有具体的频道

    public ItemSiftInfo()
    {

    }
}

public class ItemNoticeManager : Singleton<ItemNoticeManager>
{
    private List<ItemTipsInfo> mItemTipsList = new List<ItemTipsInfo>();
    private List<ItemSiftInfo> mItemSiftList = new List<ItemSiftInfo>();

    public ItemNoticeManager()
    {

    }

    /// <summary>
    /// The handler is attached only here, so items added before Init are not announced. Free must
    /// be called with the same handler to detach it.
    /// </summary>
    public void Init()
    {
        Clear();
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemAdd, OnEVEItemAdd);
    }

    /// <summary>
    /// Removes the handler registered by Init.
    /// </summary>
    public void Free()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemAdd, OnEVEItemAdd);
    }

    /// <summary>
    /// Reads every element in document order: Notice elements become tip rules and Sift elements
    /// become sift rules. Other elements are ignored. Missing attributes leave the field at its
    /// default, which is 0 or null.
    /// </summary>
    public void LoadAddItemTipsConfig(string xmlText)
    {
        if (mItemTipsList != null)
        {
            mItemTipsList.Clear();
        }
        XmlReader reader = XmlReader.Create(new StringReader(xmlText));
        
        if (reader == null)
        {
            Debug.LogError("AddItemTips_config is null");
            return;
        }
        while (reader.Read())
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Notice")
            {
                ItemTipsInfo info = new ItemTipsInfo();
                if (reader.HasAttributes)
                {
                    //物品的习性id
                    if (reader.GetAttribute("op_id") != null)
                    {
                        try
                        {
                            // Convert.ToInt32 throws on non-numeric text. The exception is logged,
                            // and the rule is still added with an op id of 0.
                            info.mOp_id = Convert.ToInt32(reader.GetAttribute("op_id"));
                        }
                        catch (Exception e)
                        {
                            DebugLog.LogException(e.Message.ToString());
                        }
                    }

                    //提示中的关键字
                    if (reader.GetAttribute("tip_key") != null)
                    {
                        info.mTipKey = reader.GetAttribute("tip_key");
                    }

                    //提示的channel
                    if (reader.GetAttribute("show_channel") != null)
                    {
                        info.mShowChannel = reader.GetAttribute("show_channel");
                    }
                }
                if (info != null)
                {
                    mItemTipsList.Add(info);
                }
            }
            else if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "Sift")
            {
                ItemSiftInfo info = new ItemSiftInfo();
                if (reader.HasAttributes)
                {
                    //物品的习性id
                    if (reader.GetAttribute("op_id") != null)
                    {
                        int opId = 0;
                        // TryParse leaves opId at 0 on bad text, so a malformed Sift id never
                        // throws.
                        int.TryParse(reader.GetAttribute("op_id"), out opId);
                        info.mOp_id = opId;

                    }

                    //物品的表名
                    if (reader.GetAttribute("sheetName") != null)
                    {
                        info.mSheetName = reader.GetAttribute("sheetName");
                    }

                    //提示的channel
                    if (reader.GetAttribute("show_channel") != null)
                    {
                        info.mShowChannel = reader.GetAttribute("show_channel");
                    }
                }
                if (info != null)
                {
                    mItemSiftList.Add(info);
                }
            }
        }
        reader.Close();

    }

    public List<ItemTipsInfo> getItemTipsList()
    {
        return mItemTipsList;
    }

    private void OnEVEItemAdd(ClientEvent eve)
    {
        if (eve == null || eve.GetParametersCout() == 0)
        {
            return;
        }
        ZentaRix.PBMsgItemAddInform pbInform = null;
        eve.GetParameter(ref pbInform, 0);
        ItemAddTipShowWay(pbInform);
    }

    /// <summary>
    /// 获得物品之后的提示方式
    /// </summary>
    public void ItemAddTipShowWay(ZentaRix.PBMsgItemAddInform pbMsg)
    {
        if (mItemTipsList == null)
        {
            return;
        }

        if (pbMsg == null)
        {
            return;
        }

        if (pbMsg.delta_list == null)
        {
            return;
        }

        // Each Notice rule whose op id equals the message's operation type handles every item
        // delta in the message. If two rules share an op id, each item is announced once per rule.
        // Null delta entries are skipped, and the count is cast to uint before use.
        for (int index = 0; index < mItemTipsList.Count; index++)
        {
            if (pbMsg.op_type == mItemTipsList[index].mOp_id)
            {
                int count = pbMsg.delta_list.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (pbMsg.delta_list[i] == null)
                    {
                        continue;
                    }
                    uint id = pbMsg.delta_list[i].sheet_id;
                    uint itemNum = (uint)pbMsg.delta_list[i].count;
                    T3Sheets.ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(id);
                    // A Sift rule matches when it has the same op id and its sheet name resolves,
                    // via ==, to the same ItemSheet as the received item. In that case the Sift
                    // channels replace the Notice channels for this item only.
                    if (FindInSiftList(mItemTipsList[index].mOp_id, ref itemSheet))
                    {
                        // The matching sift entry is looked up on its own, so the two lists need
                        // not line up.
                        int siftIndex = FindSiftIndex(mItemTipsList[index].mOp_id, itemSheet);
                        string[] channelPkg = mItemSiftList[siftIndex].mShowChannel.Split(new char[] { ';' });
                        ShowChannelNotice(channelPkg, itemSheet.sheetID.ID, itemNum);
                    }
                    else
                    {
                        // Without a Sift match, the Notice rule's own channels are used with the
                        // raw sheet id from the message.
                        string[] channelPkg = mItemTipsList[index].mShowChannel.Split(new char[] { ';' });
                        ShowChannelNotice(channelPkg, id, itemNum);
                    }
                }
            }
            else continue;
        }
    }

    /// <summary>
    /// Each entry is compared with the enum names and may trigger its own action, so
    /// "RewardTips;GetItem" produces both a reward tip and an event. Unrecognized names and a null
    /// or empty list do nothing.
    /// </summary>
    public void ShowChannelNotice(string[] channelList, uint sheetId, uint itemCount = 0)
    {
        if (channelList == null || channelList.Length < 1)
        {
            return;
        }
        for (int i = 0; i < channelList.Length; i++)
        {
            // The reward tip receives the item count. The GEADDITEM event below carries only the
            // sheet id.
            if (channelList[i] == ItemAddTipsType.RewardTips.ToString())
            {
                //rewardTips
                FenteDex.Singleton<RewardTipsManager>.GetInstance().AddReward(sheetId, itemCount);
            }
            else if (channelList[i] == ItemAddTipsType.GetItem.ToString())
            {
                ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEADDITEM);
                if (eve != null)
                {
                    eve.SetID(GameEventID.GEADDITEM);
                    eve.AddParameter(sheetId);
                }
            }
        }
    }

    /// <summary>
    /// Sheet names that are empty or that the sheet manager cannot resolve are skipped rather than
    /// treated as a miss. The sheet is passed by ref but never reassigned.
    /// </summary>
    public bool FindInSiftList(int id, ref T3Sheets.ItemSheet sheet)
    {
        if (mItemSiftList == null || sheet == null)
        {
            return false;
        }
        for (int i = 0; i < mItemSiftList.Count; i++)
        {
            if (string.IsNullOrEmpty(mItemSiftList[i].mSheetName))
            {
                continue;
            }
            T3Sheets.ItemSheet sitem = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mItemSiftList[i].mSheetName);
            if (sitem == null)
            {
                continue;
            }
            if (sheet == sitem && id == mItemSiftList[i].mOp_id)
            {
                return true;
            }
            else
                continue;
        }
        return false;
    }

    /// <summary>
    /// Uses the same match test as FindInSiftList and returns the first matching position, or -1
    /// when nothing matches.
    /// </summary>
    private int FindSiftIndex(int id, T3Sheets.ItemSheet sheet)
    {
        for (int i = 0; i < mItemSiftList.Count; i++)
        {
            if (string.IsNullOrEmpty(mItemSiftList[i].mSheetName))
            {
                continue;
            }
            T3Sheets.ItemSheet sitem = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mItemSiftList[i].mSheetName);
            if (sitem != null && sheet == sitem && id == mItemSiftList[i].mOp_id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Empties the Notice rule list.
    /// </summary>
    public void Clear()
    {
        if (mItemTipsList != null)
        {
            mItemTipsList.Clear();
        }
    }
}
