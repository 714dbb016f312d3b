/*
 * One row of the pet exchange list. Init binds the row's labels, progress bar, item icon and
 * exchange button, and FlushItem fills them for a given item sheet name. The resolved sheet is
 * kept in mPetItemSheet, which both the icon's tooltip and the exchange button read. Neither of
 * them does anything until FlushItem has found a sheet.
 */
using System;
using UnityEngine;
using FenteDex;

internal class UIExchangeItem : EXUIListItemTest
{
    private T3Sheets.ItemSheet mPetItemSheet;
    private UILabel mLabelDebrisInfo;
    private ExUIProgressBar mProgress;
    private ExUIRichLabel mLabelName;
    private ExUIRichLabel mCommonDebrisCount;

    private UIGameItemEx2 currentItem = null;

    public UIExchangeItem()
    {
    }

    public override void Init(GameObject obj)
    {
        // Returns without binding anything when obj is null; later methods then find null fields
        // and skip those parts.
        if (obj == null)
        {
            return;
        }

        base.Init(obj);

        mLabelDebrisInfo = ObjectCommon.GetChildUILabel(obj, "pb1/l1");
        mProgress = ObjectCommon.GetChildComponent<ExUIProgressBar>(obj, "pb1");
        mLabelName = ObjectCommon.GetChildRichLabel(obj, "l1");
        mCommonDebrisCount = ObjectCommon.GetChildRichLabel(obj, "l2");

        ExUIButton btnOk = ObjectCommon.GetChildExUIButton(obj, "b_ok");
        if (btnOk != null)
        {
            btnOk.OnButtonClick = this.OnExchangeClicked;
        }
        
        GameObject refItemGo = ObjectCommon.GetChild(obj, "it1");
        if (refItemGo != null)
        {
            // The item icon component is added at runtime to the it1 child, and a click on it
            // opens this row's tooltip.
            currentItem = refItemGo.AddComponent<UIGameItemEx2>();
            if (currentItem != null)
            {
                currentItem.SetOnClicked(ShowItemTips);
            }
        }
    }

    public override void Release()
    {
        mPetItemSheet = null;
        mLabelDebrisInfo = null;
        mLabelName = null;
        currentItem = null;
    }

    private void ShowItemTips(UIGameItemEx2 go)
    {
        if (mPetItemSheet == null)
        {
            return;
        }
        var strTips = mPetItemSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
        FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strTips, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);

    }
    public void FlushItem(string sheetName)
    {
        mPetItemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(sheetName);
        // An unknown name clears the stored sheet but leaves the labels showing earlier content,
        // so tooltip and exchange then do nothing.
        if (mPetItemSheet == null)
        {
            return;
        }
        //物品名称
        if (mLabelName != null)
        {
            mLabelName.text = mPetItemSheet.m_Name;
        }

        if (currentItem != null)
        {
            currentItem.SetSheet(mPetItemSheet);
        }

        //碎片量
        if (mLabelDebrisInfo != null)
        {
            int haveCount = FenteDex.Singleton<PetBagManager>.GetInstance().GetDebrisCount(sheetName);
            int totalDebrisCount = FenteDex.Singleton<PetBagManager>.GetInstance().GetExchangeDebrisTotal(sheetName);
            // Shows owned against required debris. With 15 owned and 60 required the label reads
            // 15/60 and the bar is 0.25. A total of zero sets the bar to 0 instead of dividing.
            mLabelDebrisInfo.text = String.Format("{0}/{1}", haveCount, totalDebrisCount);
            if (totalDebrisCount != 0)
            {
                mProgress.sliderValue = (float)haveCount / totalDebrisCount;
            }
            else
            {
                mProgress.sliderValue = 0.0f;
            }
        }

        //通用碎片消耗量
        if (mCommonDebrisCount != null)
        {
            int totalUseCount = FenteDex.Singleton<PetBagManager>.GetInstance().GetUseCommonDebrisCount(sheetName);
            mCommonDebrisCount.text = totalUseCount.ToString();
        }
    }

    public void OnExchangeClicked()
    {
        if (mPetItemSheet == null)
        {
            return;
        }
        // Sends the exchange request with the numeric sheet ID; this row is not redrawn here.
        T3MsgHandle.MsgMagicWeapon.SendExchangePet(mPetItemSheet.sheetID.ID);
    }
}
