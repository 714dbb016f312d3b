/*
 * Keeps a row of buff icons in step with the player's buff list. OnInit adds a BuffIcon to each
 * child named "b1" up to "b" plus BuffsManager.mBuffShowNum, installs UpdateBonusChanged as the
 * buff manager's OnBonusChanged handler and then draws the current buffs. mBounsCount counts the
 * icons filled from the front. UpdateBonusChanged merges each shown buff into that prefix by Slot,
 * and FlushBuff compacts the filled icons after every merge.
 */
using System;
using System.Collections.Generic; 
using UnityEngine;
using FenteDex;


public class BuffIconList : MonoBehaviour
{

    private List<BuffIcon> mBonusIcon = new List<BuffIcon>();
    private Vector3[] mBonusIconsPos;
    private int mBounsCount = 0;

    void OnDestroy()
    {
        OnDestory();
    }

    /// <summary>
    /// Unity only calls OnDestroy, which forwards to this method.
    /// </summary>
    void OnDestory()
    {
        if (mBonusIcon != null)
            mBonusIcon.Clear();
        mBonusIcon = null;
        PlayerBuffManager.GetInstance().OnBonusChanged = null;        
    }

    public void OnInit(string dbName, bool responseClick)
    {
        if (mBonusIcon == null)
            mBonusIcon = new List<BuffIcon>();

        mBonusIcon.Clear();

        // Positions use the child number minus one as their index, while mBonusIcon only gets the
        // children that exist. If a child such as "b2" is missing, the two indices stop matching
        // and that position slot stays zero.
        mBonusIconsPos = new Vector3[BuffsManager.mBuffShowNum];

        for (int cnt = 1; cnt <= BuffsManager.mBuffShowNum; cnt++)
        {

            string name = string.Format("b{0}", cnt);

            GameObject bonusObj = ObjectCommon.GetChild(gameObject, name);
            if (bonusObj != null)
            {

                BuffIcon bonus = bonusObj.AddComponent<BuffIcon>();
                mBonusIcon.Add(bonus);

                mBonusIconsPos[cnt - 1] = bonusObj.transform.localPosition;

            }
        }

        // Assignment replaces any earlier handler, so only the most recently initialised list
        // receives changes.
        PlayerBuffManager.GetInstance().OnBonusChanged = new BuffsManager.BonusChanged(UpdateBonusChanged);

        for (int i = 0; i < mBonusIcon.Count; ++i)
        {
            mBonusIcon[i].ResponseClick = responseClick;
        }

        OnShow();
    }

    public void OnShow()
    {
        mBounsCount = 0;

        if (mBonusIcon == null)
            return;

        for (int i = 0; i < mBonusIcon.Count; ++i)
        {
			if(mBonusIcon[i] == null)
                continue;
            mBonusIcon[i].Clear();
        }

        UpdateBonusChanged(PlayerBuffManager.GetInstance().mBonus);
    }

    /// <summary>
    /// Searches only the first buffsCount icons and skips locked or empty ones. It returns the
    /// first index whose buff has the same Slot, or mBuffShowNum as the not-found value that
    /// callers test against.
    /// </summary>
    private int FindBuff(List<BuffIcon> buffs,int buffsCount, BuffInfo buffinfo)
    {
        if (buffs == null)
            return BuffsManager.mBuffShowNum;

        if (buffinfo == null)
            return BuffsManager.mBuffShowNum;

        for (int i = 0; i < buffsCount; ++i)
        {
            if (buffs.Count <= i)
                continue;

            BuffIcon buffIcon = buffs[i];
            if (buffIcon == null || buffIcon.mBuffInfo == null)
                continue;

            if (buffIcon.mBuffInfo.Slot == buffinfo.Slot && !buffIcon.BuffLock)
            {
                return i;
            }
        }

        return BuffsManager.mBuffShowNum;
    }
    
    public void UpdateBonusChanged(List<BuffInfo> buffList)
    {
        if (buffList == null || mBonusIcon == null)
            return;

        // A list whose non-null entries all have SheetID 0 counts as empty, and every icon is
        // cleared.
        uint sheetId = 0;
        for (int i = 0; i < buffList.Count; ++i)
        {
            if (buffList[i] == null)
                continue;

            if (buffList[i].SheetID != 0)
            {
                sheetId = buffList[i].SheetID;
                break;
            }
        }

        if (sheetId == 0)
        {
            for (int i = 0; i < mBonusIcon.Count; ++i)
            {
                if (mBonusIcon[i] != null)
                    mBonusIcon[i].Clear();
                // The count drops once per icon and stops at zero; with three icons and a count of
                // 2 it goes 1, 0, 0.
                if (mBounsCount >= 1)
                    mBounsCount--;
            }

            return;
        }

        for (int i = 0; i < buffList.Count; ++i)
        {
            if (buffList[i] == null)
                continue;

            if (!CheckNeedShow(buffList[i].BuffID))
                continue;

            if (mBounsCount >= BuffsManager.mBuffShowNum)
                break;

            //在已显示的前mBounsCount个图标中查找相同槽位的Buff
            int setIndex = FindBuff(mBonusIcon, mBounsCount, buffList[i]);
            // If the incoming buff has SheetID 0, the matching icon is cleared and the count is
            // lowered. Otherwise the icon is refreshed in place with the new info.
            if (setIndex < BuffsManager.mBuffShowNum)
            {
                BuffIcon buffIcon = mBonusIcon[setIndex];
                if (buffList[i].SheetID == 0)
                {
                    if (buffIcon != null)
                        buffIcon.Clear();

                    mBounsCount--;
                }
                else
                {
                    if (buffIcon != null)
                        buffIcon.Reset(buffList[i]);
                }
            }
            else
            {
                //如果不存在，则加到Buff数组最后，并使Buff数目加1
                if (buffList[i].SheetID != 0)
                {
                    // A new buff goes into the first unfilled icon, at index mBounsCount. The
                    // count still rises when no icon exists at that index.
                    if (0 <= mBounsCount && mBounsCount < mBonusIcon.Count)
                        mBonusIcon[mBounsCount].Reset(buffList[i]);

                    mBounsCount++;
                }
            }

            // Compacting after each merge keeps the filled icons at the front without gaps, which
            // the next FindBuff range and the next insert index rely on.
            FlushBuff();
        }
    }

    //更新所有图标
    private void FlushBuff()
    {
        if (mBonusIcon == null)
            return;

        List<BuffIcon> buffs = new List<BuffIcon>();
        //先把老图片放到数组里，清空
        for (int i = 0; i < mBonusIcon.Count; ++i)
        {
            if (mBonusIcon[i] == null)
                continue;            

            // Unlocked icons are the ones holding a buff. Their references are kept in order
            // before every icon is cleared and locked.
            if (!mBonusIcon[i].BuffLock)
            {
                buffs.Add(mBonusIcon[i]);
            }

            mBonusIcon[i].Clear();
        }

        //将数组里不为空的buff重新放回游戏界面        
        for (int i = 0; i < buffs.Count; ++i)
        {
            // The upward order matters: buffs[i] is icon i or a later one, so its mBuffInfo is
            // still intact when icon i is reset, because BuffIcon.Clear does not null it. Example:
            // icons holding X, nothing, Y end up holding X, Y, nothing.
            if (mBonusIcon[i] != null)
                mBonusIcon[i].Reset(buffs[i].mBuffInfo);
        }
    }

    private bool CheckNeedShow(int id)
    {
        if (string.IsNullOrEmpty(Setting.BuffsNeedToShow))
            return false;

        // The setting is a comma-separated id list such as "101,205". An entry that fails to parse
        // is logged and skipped, and an empty setting shows no buff.
        string[] buffIds = Setting.BuffsNeedToShow.Split(',');
        for (int i = 0; buffIds != null && i < buffIds.Length; ++i)
        {
            try
            {
                int tmpId = Convert.ToInt32(buffIds[i]);
                if (tmpId == id)
                    return true;
            }
            catch (Exception ex)
            {
                Debug.LogWarning("CheckNeedShow::ConvertBuffID Error tell Jordan" + ex);
            }
        }
        return false;
    }

}
