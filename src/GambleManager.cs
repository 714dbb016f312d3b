/*
 * Keeps the current loot list, filled from a BitMemStream message holding a count and then that
 * many sheet ID and quantity pairs. A count of zero clears every entry and empties the list.
 * Otherwise each pair adds its quantity to the existing entry with the same sheet ID, or is
 * appended as a new entry. getLootList returns the live list, so later Serial and Clear calls
 * change what callers hold.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using ZenraLix;

public class GambleManager
{
    List<SlootItem> lootList;

    public GambleManager()
    {
        lootList = new List<SlootItem>();
    }
    public void Serial(ref BitMemStream stream)
    {
        uint count = 0;
        stream.Serial(ref count);
        if (count == 0)
        {
            for (int i = 0; i < lootList.Count; ++i)
            {
                if (null != lootList[i]) lootList[i].clear();
            }
            lootList.Clear();
            return;
        }
        for (uint i = 0; i < count; ++i)
        {
            uint sheetId = 0;
            int quantity = 0;
            bool flag = false;

            stream.Serial(ref sheetId);
            stream.Serial(ref quantity);

            SlootItem sl = new SlootItem(sheetId, quantity);
            // A sheet ID repeated within one message is appended the first time and accumulated
            // the second time. A new SlootItem is built on each pass but kept only when no match
            // is found.
            for (int j = 0; j < lootList.Count; ++j)
            {
                if(sheetId == lootList[j].getSheetId())
                {
                    lootList[j].setQuantity(quantity);
                    flag = true;
                    break;
                }
            }
            if(!flag)
            {
                lootList.Add(sl);
            }
        }
    }

    /// <summary>
    /// 取得金币和物品信息
    /// </summary>
    /// <returns>返回类型是SlootItem的队列，存取物品ID和物品个数</returns>
    public List<SlootItem> getLootList()
    {
        return lootList;
    }

    // 清空列表
    public void Clear()
    {
        if (null == lootList) return;

        for (int i = 0; i < lootList.Count; ++i)
        {
            if (null != lootList[i])
            {
                lootList[i].clear();
            }
        }
        lootList.Clear();
    }
}
