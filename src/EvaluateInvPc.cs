/*
 * Drives an item-appraisal panel that shows an equipment item's current property roll next to a
 * candidate roll and lets the player roll again or swap the candidate in. Awake binds the widgets
 * and handlers once; OnShow, item selection and the button handlers send requests, and the two
 * response handlers store the returned PBMsgEvaInfo in mPBEvaluateInfo. Every screen update goes
 * through Flush, which reads only that one field, so a null value blanks the whole panel. The
 * selected item's location is shared with the polish panel through UIPolishPcEx's pre-polish unit,
 * read on show and written on selection.
 */
using Common;
using UnityEngine;
using ZentaRix;
using System.Collections.Generic;
using FenteDex;
using T3StringManager;
using T3MsgHandle;
using T3Sheets;
using System;

public class EvaluateInvPc : GameUIPanelBase
{
    /// <summary>
    /// Size of every per-row label and effect array; at most ten property rows are shown for each
    /// side, and any extra entries in a longer list are not displayed.
    /// </summary>
    private const int PropsCountMax = 10;
    /// <summary>
    /// Set in Awake and cleared in OnRemove, so GetInstance returns null before the panel wakes and
    /// after it is removed.
    /// </summary>
    static EvaluateInvPc mInstance = null;


    /// <summary>
    /// Location of the item last chosen or pulled from the polish panel; OnItemEquipEvent compares
    /// against its Slot and clears it when that item is equipped.
    /// </summary>
    INVENTORY.TInvLocation mCurrentInv = null;

    #region  鉴定界面
    /// <summary>
    /// Latest server info for the item under appraisal; Flush renders only from this, and the
    /// evaluate, replace and best-attribute actions do nothing useful while it is null.
    /// </summary>
    PBMsgEvaInfo mPBEvaluateInfo = null;

    ExUIButton btnGiveMeNextProp = null;
    ExUIButton btnReplace = null;
    ExUIRichLabel[] mLabelCurrentProps = new ExUIRichLabel[PropsCountMax];
    ExUIRichLabel[] mLabelNextProps = new ExUIRichLabel[PropsCountMax];
    UILabel[] mLabelCurrentScors = new UILabel[PropsCountMax];
    UILabel[] mLabelNextScors = new UILabel[PropsCountMax];
    UILabel[] mLabelMaxProps = new UILabel[PropsCountMax];
    UIGameItemEx2 mUIItemEx2 = null;
    ExUIRichLabel mLabelItemName = null;
    UILabel mLabelItemLevel = null;
    ExUIRichLabel mRLEquipScore = null;
    ExUIRichLabel mRLCurStar = null;
    ExUIRichLabel mRLEvaStar = null;
    ExUIRichLabel mRLEquioScoreNext = null;
    ExUIRichLabel mRLScoreDiff = null;

    ExUIRichLabel mRLSH = null;
    ExUIRichLabel mRLPrice = null;
    ExUIRichLabel mRLZQ = null;
    GameObject mEvaluateObj = null;

    GameObject[] mCurrentEffect = new GameObject[PropsCountMax];
    GameObject[] mNextEffect = new GameObject[PropsCountMax];
    ParticleSystem mSuccessEffect = null;
    AudioSource mSuccessAudio = null;
    ExTweenRotation mTweenRotation = null;

    bool mIsNextStaticPropChanged = false;
    bool mIsNextScoreChange = false;
    string mNextScoreStr = string.Empty;
    string mScoreDiffStr = string.Empty;
    Color mScoreDiffCol = Color.white;

    #endregion
    CountDownManager.CountDonwRegisterInfo effectCountDownInfo1;


    /// <summary>
    /// Shared scratch buffer for building child paths in Awake; each use resets Length to zero
    /// first so paths do not run together.
    /// </summary>
    System.Text.StringBuilderEx builder = new System.Text.StringBuilderEx(1024);

    #region ExChange
    ExUIButton mSeeBestItemBtn = null;
    ParticleSystem mLightEffect = null;
    #endregion
    /// <summary>
    /// Looks up the widgets under Anchor/Window/jd, wires the buttons and hides the effect objects.
    /// If Window or jd is missing it returns early, so no handlers are bound and the item-equip
    /// subscription at the end is not added.
    /// </summary>
    void Awake()
    {
        mInstance = this;

        GameObject goWindow = ObjectCommon.GetChild(gameObject, @"Anchor/Window", false);
        if (goWindow == null)
        {
            return;
        }


        mEvaluateObj = ObjectCommon.GetChild(goWindow, @"jd", false);
        if(mEvaluateObj == null)
        {
            return;
        }



        {
            ExUIButton mustReadButton = ObjectCommon.GetChildExUIButton(mEvaluateObj, "b_help");
            if (mustReadButton != null)
            {
                // Plain assignment here replaces any click handler already on the help button,
                // while the evaluate and replace buttons below use += and add to whatever is
                // there.
                mustReadButton.OnButtonClick = OnHelpBtnClick;
            }
        }

        // 鉴定，换属性按钮
        {
            GameObject goButton = null;

            goButton = ObjectCommon.GetChild(mEvaluateObj, "jd/in/b_jianding", false);
            if (goButton != null)
            {
                btnGiveMeNextProp = goButton.GetComponent<ExUIButton>();
                if (btnGiveMeNextProp != null)
                {
                    btnGiveMeNextProp.OnButtonClick += BtnEvaluateClicked;
                }
            }
        }

        {
            GameObject goButton = null;
            goButton = ObjectCommon.GetChild(mEvaluateObj, "jd/in/b_tihuan", false);
            if (goButton != null)
            {
                btnReplace = goButton.GetComponent<ExUIButton>();
                if (btnReplace != null)
                {
                    btnReplace.OnButtonClick += BtnReplaceEvaluateClicked;
                }
            }
        }

        mSeeBestItemBtn = ObjectCommon.GetChildExUIButton(gameObject, @"Anchor/Window/jd/b_best");
        if (mSeeBestItemBtn == null)
        {
        }
        else
        {
            mSeeBestItemBtn.OnButtonClick = OnSeeBestItemClick;
        }

        // tips
        for (int i = 0; i < PropsCountMax; i++)
        {
            // Reset the shared builder before formatting; without it the second pass would append
            // to the previous path.
            builder.Length = 0;
            // Paths are 1-based: i = 0 reads jd/in/shuxing/l11, i = 9 reads l110.
            GameObject goProp = ObjectCommon.GetChild(mEvaluateObj, builder.AppendFormat("jd/in/shuxing/l1{0}", i + 1).ToString(), false);
            if (goProp != null)
            {
                mLabelCurrentProps[i] = goProp.GetComponent<ExUIRichLabel>();
            }
        }

        // tips
        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            GameObject goProp = ObjectCommon.GetChild(mEvaluateObj, builder.AppendFormat("jd/in/shuxing/l2{0}", i + 1).ToString(), false);
            if (goProp != null)
            {
                mLabelNextProps[i] = goProp.GetComponent<ExUIRichLabel>();
            }
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // The index is offset by five, so i = 0 reads l25 and i = 9 reads l214, taking UILabel
            // rather than the rich label.
            GameObject goProp = ObjectCommon.GetChild(mEvaluateObj, builder.AppendFormat("jd/in/shuxing/l2{0}", i + 5).ToString(), false);
            if (goProp != null)
            {
                mLabelMaxProps[i] = goProp.GetComponent<UILabel>();
            }
        }

        //代码之神让写得 那个地方，名称，等级，星数神马的
        {
            mLabelItemName = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/equip/rl1");
            mLabelItemLevel = ObjectCommon.GetChildUILabel(mEvaluateObj, "jd/in/equip/l3");
            mRLEquipScore = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/rl4");
            mRLCurStar = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/l_star1");
            mRLEvaStar = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/l_star2");
            mRLEquioScoreNext = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/rl8");
            mRLScoreDiff = ObjectCommon.GetChildRichLabel(mEvaluateObj, "jd/in/rl7");
            mRLZQ = ObjectCommon.GetChildRichLabel(mEvaluateObj, "l3");
            mRLPrice = ObjectCommon.GetChildRichLabel(mEvaluateObj, "l6");

            GameObject goItem = ObjectCommon.GetChild(mEvaluateObj, "jd/in/it1", false);
            if (goItem != null)
            {
                // The item widget is added at runtime rather than found, and its click opens the
                // equipment selector through OnItemClicked.
                mUIItemEx2 = goItem.AddComponent<UIGameItemEx2>();
                if (mUIItemEx2 != null)
                {
                    mUIItemEx2.SetOnClicked(OnItemClicked);
                }
            }

        }

        // 当前属性，下一个属性，暴击的效果
        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // Effect objects sit under the Window root, not under jd, and start hidden;
            // FlushCurStatProp and FlushEvaluateProp switch them on row by row.
            mCurrentEffect[i] = ObjectCommon.GetChild(goWindow, builder.AppendFormat("effect/{0}", i + 1).ToString(), false);
            if (mCurrentEffect[i] != null)
            {
                mCurrentEffect[i].SetActive(false);
            }
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            mNextEffect[i] = ObjectCommon.GetChild(goWindow, builder.AppendFormat("effect/l{0}", i + 1).ToString(), false);
            if (mNextEffect[i] != null)
            {
                mNextEffect[i].SetActive(false);
            }
        }

        // tween
        mTweenRotation = ObjectCommon.GetChildComponent<ExTweenRotation>(mEvaluateObj, @"jd/in/shuxing/s2");
        if (mTweenRotation != null)
        {
            // The rotation tween is disabled at start.
            mTweenRotation.enabled = false;
        }

        // particle
        mLightEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mEvaluateObj, @"jd/in/shuxing/s3/u_zhuling_03");
        if (mLightEffect != null)
        {
            // Both particle systems are stopped here so they only run when PlaySuccessEffect
            // starts them after a successful roll.
            mLightEffect.Stop();
        }

        mSuccessEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mEvaluateObj, @"jd/in/effect/u_succes");
        if (mSuccessEffect != null)
        {
            mSuccessEffect.Stop();
        }

        // audio
        mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(goWindow, @"music/m_monster");
        if (mSuccessAudio != null)
        {
            mSuccessAudio.enabled = true;
        }

        InitUIComponent();
        // Listens for item-equip events so the panel can drop its item if that item is equipped
        // elsewhere; OnRemove removes this listener.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
    }

    /// <summary>
    /// Clears the text of both property columns; the effect objects and the other labels are left
    /// as they are.
    /// </summary>
    public void InitUIComponent()
    {

        if (mLabelCurrentProps != null)
        {
            for (int i = 0; i < mLabelCurrentProps.Length; i++)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }
            }
        }

        if (mLabelNextProps != null)
        {
            for (int i = 0; i < mLabelNextProps.Length; i++)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }
            }
        }
    }


    /// <summary>
    /// Takes the item location held by the polish panel's pre-polish unit and asks the server for
    /// appraisal info, but only if the slot holds an item with a sheet whose type counts as
    /// equipment. In any other case no request is sent and the panel keeps whatever Flush last
    /// drew.
    /// </summary>
    void PushPreItem()
    {
        mCurrentInv = UIPolishPcEx.GetNewPrePolishUnit().GetTInvLocation();
        if (mCurrentInv == null)
        {
            return;
        }

        GameItemSlot item = null;
        item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(mCurrentInv);

        if (item == null || item.GetSheet() == null)
        {
            return;
        }

        if (!Common.ItemTypeSupport.IsEquipment(item.GetSheet().m_ItemType))
        {
            return;
        }

        SendEvaInfoRequest(mCurrentInv);
    }

    /// <summary>
    /// Flush runs before the request so the panel first redraws from the stored info, or blanks if
    /// there is none, and the server reply later redraws it through OnEvaInfoResponse.
    /// </summary>
    public override void OnShow( object showParam = null )
    {
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PEA_EquipAppraisal");
        Flush();
        PushPreItem();
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        // Clearing the static instance here makes GetInstance return null once the panel is gone.
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
        mCurrentInv = null;
        mInstance = null;
    }

    public static EvaluateInvPc GetInstance()
    {
        return mInstance;
    }


    /// <summary>
    /// Null locations are dropped here, so callers can pass an unchecked location.
    /// </summary>
    private void SendEvaInfoRequest(INVENTORY.TInvLocation tInv)
    {
        if (tInv == null)
        {
            return;
        }

        T3MsgHandle.MsgItem.SendEvaInfoRequest(tInv);
    }

    /// <summary>
    /// Handles the info reply: replies with no eva_info are ignored, and any ret_code other than 1
    /// shows a message keyed by that code as text and keeps the old info. Otherwise the stored info
    /// is replaced and the panel redrawn.
    /// </summary>
    public void OnEvaInfoResponse(PBMsgEvaInfoResponse pbResponse)
    {
        if (pbResponse == null || pbResponse.eva_info == null)
        {
            return;
        }

        if (pbResponse.ret_code != 1)
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(pbResponse.ret_code.ToString());
            return;
        }

        mPBEvaluateInfo = pbResponse.eva_info;

        Flush();
    }

    /// <summary>
    /// Handles the roll or replace reply with the same checks as OnEvaInfoResponse, then redraws
    /// from the new info.
    /// </summary>
    public void OnEvaResponse(PBMsgEvaResponse pbResponse)
    {
        if (pbResponse == null || pbResponse.eva_info == null)
        {
            return;
        }

        if (pbResponse.ret_code != 1)
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(pbResponse.ret_code.ToString());
            return;
        }

        mPBEvaluateInfo = pbResponse.eva_info;

        Flush();

        // Effects and sound play only when oper is 1, the same value SendEvaluate passes; the
        // replace button sends 2.
        if (pbResponse.oper == 1)
        {
            PlaySuccessEffect();
            PlaySuccessMusic();
        }

        // This message is shown for every reply that passes the checks above, whatever its oper
        // value.
        FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("EVALUATE_ROLL_SUCCESS");
    }

    /// <summary>
    /// Callback from the item selector: stores the choice, writes it back into the polish panel's
    /// shared pre-polish unit and requests info for it. Unlike PushPreItem it does not check that
    /// the item is equipment.
    /// </summary>
    void OnItemSelected(INVENTORY.TInvLocation tInv)
    {
        if (tInv == null)
        {
            return;
        }

        mCurrentInv = tInv;

        UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(mCurrentInv, PolishViewType.Count);

        SendEvaInfoRequest(tInv);
    }

    void OnItemClicked(UIGameItemEx2 currentSelect)
    {
        PlayerInvManager.CItemFilterParam param = null;
        List<INVENTORY.TInvLocation> itemList = null;
        // The list comes from bag equipment filtered with the Evaluate selection parameters;
        // picking an entry calls OnItemSelected.
        param = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Evaluate);
        itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(param, TItemAssemble.enBagEquip, null);

        FenteDex.Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, itemList, OnItemSelected, 1, true);
    }


    private void OnHelpBtnClick()
    {
		FenteDex.Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.jian_ding);
    }


    /// <summary>
    /// Hides the sell panel if it is up, the appraisal window and the jd content; OnDisplaying
    /// reverses the last two.
    /// </summary>
    public void OnHiding()
    {
        if (GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false);
        }
        GameUIManager.instance.ShowWindow("PEA_EquipAppraisal", false);

        if (mEvaluateObj != null)
        {
            mEvaluateObj.SetActive(false);
        }
    }
    public void OnDisplaying()
    {
        //引导情况下
        if (FenteDex.Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.JianDing))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.JianDing);
            FenteDex.Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.jian_ding);
            FenteDex.Singleton<UIUseFlag>.GetInstance().setGuideUse(17);//setGuideUse
        }

        GameUIManager.instance.ShowWindow("PEA_EquipAppraisal", true);

        if (mEvaluateObj != null)
        {
            mEvaluateObj.SetActive(true);
        }
    }

    /// <summary>
    /// Asks the consume manager to spend cost_lq for an evaluation, passing SendEvaluate as its
    /// callback, so the request goes out through the consume manager rather than directly. The
    /// button emphasis below runs whatever the consume outcome.
    /// </summary>
    private void BtnEvaluateClicked()
    {
        if (mPBEvaluateInfo == null)
        {
            return;
        }

        int needLq = mPBEvaluateInfo.cost_lq;
        Common.TConsumeFunction func = Common.TConsumeFunction.Evaluate;
        FenteDex.Singleton<VItemManager>.GetInstance().WantConsume(func, needLq, SendEvaluate, null, null, false);

        if (btnGiveMeNextProp != null)
        {
            btnGiveMeNextProp.EnableEmphasize();
        }
    }

    /// <summary>
    /// Sends operation 2 for the item in the stored info straight away, with no consume check.
    /// </summary>
    private void BtnReplaceEvaluateClicked()
    {
        if (mPBEvaluateInfo == null)
        {
            return;
        }

        INVENTORY.TInvLocation tInv = new INVENTORY.TInvLocation(mPBEvaluateInfo.item_slot);
        T3MsgHandle.MsgItem.SendEvaluateRequest(tInv, 2);
    }


    /// <summary>
    /// GetBestAttributes returns the No_Equipment_Fill text rather than an empty string when info
    /// or the item sheet is missing. So this early return only happens when the item has no attack
    /// ranges and every listed property is skipped.
    /// </summary>
    void OnSeeBestItemClick()
    {
        string bestData = GetBestAttributes();

        if (string.IsNullOrEmpty(bestData))
        {
            return;
        }

        GameUITooltip.ShowELabelTooltip(bestData);
    }

    /// <summary>
    /// Handles an item-move event: builds a bag location from the source slot and an equipment
    /// location from the destination slot. If the source slot matches the current item's slot, the
    /// panel forgets the item and its info and blanks.
    /// </summary>
    void OnItemEquipEvent(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        PBMsgItemMoveInform mii = eve.GetParameter<PBMsgItemMoveInform>(0);
        if (mii == null)
        {
            return;
        }

        if (mii.src_item == null || mii.dsc_item == null)
        {
            return;
        }

        INVENTORY.TInvLocation bag = new INVENTORY.TInvLocation(INVENTORY.TInventory.enBag, mii.src_item.slot);
        INVENTORY.TInvLocation hand = new INVENTORY.TInvLocation(INVENTORY.TInventory.enEquipment, mii.dsc_item.slot);

        if (bag == null || hand == null || mCurrentInv==null)
        {
            return;
        }

        // Only the Slot numbers are compared, not the inventory kind of mCurrentInv.
        if (bag.Slot == mCurrentInv.Slot)
        {
            mCurrentInv = null;
            mPBEvaluateInfo = null;
            Flush();
        }
    }
    #region Functions


    /// <summary>
    /// Runs as the consume callback from BtnEvaluateClicked; rebuilds the location from the stored
    /// info's item_slot instead of mCurrentInv and sends operation 1.
    /// </summary>
    void SendEvaluate()
    {
        if (mPBEvaluateInfo == null)
        {
            return;
        }

        INVENTORY.TInvLocation tInv = new INVENTORY.TInvLocation(mPBEvaluateInfo.item_slot);
        T3MsgHandle.MsgItem.SendEvaluateRequest(tInv, 1);
    }



    /// <summary>
    /// Builds rich text for the tooltip listing the item's maximum properties from its sheet, one
    /// styled line each ending in CRLF. Physical and magic attack come first as ranges when they
    /// differ from EmptyAtkValue; for example, a minimum of 10 and a maximum of 20 give
    /// "&lt;name&gt; 10-20". Missing info, item, sheet or maximum list yields the No_Equipment_Fill
    /// string instead.
    /// </summary>
    public string GetBestAttributes()
    {
        string retVal = string.Empty;

        if (mPBEvaluateInfo == null)
        {
            retVal = T3StringManager.StringManagerParser.instance().GetStaticStringVal("No_Equipment_Fill");
            return retVal;
        }

        INVENTORY.TInvLocation curInv = new INVENTORY.TInvLocation(mPBEvaluateInfo.item_slot);
        GameItemSlot item = null;
        item = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(curInv);
        if (item == null || item.GetSheet() == null)
        {
            retVal = T3StringManager.StringManagerParser.instance().GetStaticStringVal("No_Equipment_Fill");
            return retVal;
        }

        T3Sheets.ItemSheet itemSheet = item.GetSheet();
        List<ItemStaticPropertyModifierValue> propMaxModifierList = itemSheet.GetMaxStaticPropList();

        if (propMaxModifierList == null)
        {
            retVal = T3StringManager.StringManagerParser.instance().GetStaticStringVal("No_Equipment_Fill");
            return retVal;
        }

        ItemStaticProperty.AtkValue phyAtkVal = itemSheet.GetPhyAtk();
        ItemStaticProperty.AtkValue magAtkVal = itemSheet.GetMagAtk();

        if (phyAtkVal != ItemStaticProperty.EmptyAtkValue)
        {
            retVal += string.Format("<S=TipNameLv5>{0} {1}-{2}</S>\r\n",
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("PhyAtk"),
                phyAtkVal.Min,
                phyAtkVal.Max);
        }

        if (magAtkVal != ItemStaticProperty.EmptyAtkValue)
        {
            retVal += string.Format("<S=TipNameLv5>{0} {1}-{2}</S>\r\n",
                T3StringManager.StringManagerParser.instance().GetStaticStringVal("MagAtk"),
                magAtkVal.Min,
                magAtkVal.Max);
        }

        // Despite their names, desPercentStr writes a flat "+value" and despStr writes "+value%";
        // the loop below picks between them by HasMultifierValue.
        string desPercentStr = "<S=TipNameLv5>{0} +{1}</S>\r\n";
        string despStr = "<S=TipNameLv5>{0} +{1}%</S>\r\n";

        for (int i = 0; i < propMaxModifierList.Count; i++)
        {
            if (propMaxModifierList[i] == null || propMaxModifierList[i].mModifierValue == null)
            {
                continue;
            }

            // Only battle properties with TypeIndex 0 to 3 are left out; entries of other property
            // types with the same index still appear.
            if (propMaxModifierList[i].characterPropertyType == CharacterPropertyType.BattleProperty &&
                 (
                         propMaxModifierList[i].TypeIndex == 3       //sun
                      || propMaxModifierList[i].TypeIndex == 1       //mag
                      || propMaxModifierList[i].TypeIndex == 2       //phy
                      || propMaxModifierList[i].TypeIndex == 0       //hp
                 ))
            {
                continue;
            }

            // A modifier carrying a multiplier shows PercentMultifier with a percent sign, for
            // example "+5%"; otherwise the flat Modifier is shown, for example "+120".
            if (propMaxModifierList[i].mModifierValue.HasMultifierValue)
            {
                retVal += string.Format(despStr, 
                    propMaxModifierList[i].TranslateIDToShowName(),
                    propMaxModifierList[i].mModifierValue.PercentMultifier);
            }
            else
            {
                retVal += string.Format(desPercentStr,
                    propMaxModifierList[i].TranslateIDToShowName(),
                    propMaxModifierList[i].mModifierValue.Modifier);
            }



        }

        return retVal;
    }


    #endregion Functions




    #region Flush

    /// <summary>
    /// Redraws every widget from mPBEvaluateInfo. With null info each part gets null or zero so it
    /// blanks; otherwise the item parts use the location rebuilt from item_slot, the cost labels
    /// use the two costs, and the stars and property rows use pro_cur for the current side and
    /// pro_ech for the candidate side.
    /// </summary>
    private void Flush()
    {
        if (mPBEvaluateInfo == null)
        {
            FlushItem(null);
            FlushName(null);
            FlushLv(null);
            FlushLQ(0);
            FlushPrice(0);
            FlushCurStar(null, null);
            FlushEvaStar(null, null);
            FlushScore(null);
            FlushCurStatProp(null);
            FlushEvaluateProp(null);
            return;
        }

        INVENTORY.TInvLocation curInv = new INVENTORY.TInvLocation(mPBEvaluateInfo.item_slot);

        FlushItem( curInv );
        FlushName( curInv );
        FlushLv( curInv );
        FlushLQ( mPBEvaluateInfo.cost_lq);
        FlushPrice( mPBEvaluateInfo.cost_my );

        FlushScore(mPBEvaluateInfo);
        FlushCurStar( mPBEvaluateInfo.pro_cur, curInv );
        FlushEvaStar( mPBEvaluateInfo.pro_ech, curInv );
        FlushCurStatProp( mPBEvaluateInfo.pro_cur );
        FlushEvaluateProp( mPBEvaluateInfo.pro_ech );
    }


    /// <summary>
    /// A null location is passed straight to SetInfo on a blank Flush. The evaluate button is
    /// emphasized on every redraw.
    /// </summary>
    private void FlushItem(INVENTORY.TInvLocation tInv)
    {
        if (mUIItemEx2 == null)
        {
            return;
        }

        mUIItemEx2.SetInfo(tInv);

        if (btnGiveMeNextProp != null)
        {
            btnGiveMeNextProp.EnableEmphasize();
        }
    }

    private void FlushName(INVENTORY.TInvLocation tInv)
    {
        if (mLabelItemName == null)
        {
            return;
        }

        GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInv);
        T3Sheets.ItemSheet sheet = null;
        if (slot != null)
        {
            sheet = slot.GetSheet();
        }

        if (sheet == null)
        {
            mLabelItemName.text = String.Empty;
            return;
        }

        // The item class picks the name style, so class 3 gives "<S=TipNameLv3>name</S>".
        mLabelItemName.text = string.Format("<S=TipNameLv{0}>{1}</S>", sheet.itemClassValue, sheet.m_Name);
    }

    private void FlushLv(INVENTORY.TInvLocation tInv)
    {
        if (mLabelItemLevel == null)
        {
            return;
        }

        GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInv);
        T3Sheets.ItemSheet sheet = null;
        if (slot != null)
        {
            sheet = slot.GetSheet();
        }

        if (sheet == null)
        {
            mLabelItemLevel.text = String.Empty;
            return;
        }

        mLabelItemLevel.text = sheet.userMinLevel.ToString();
    }

    /// <summary>
    /// Zero or a negative cost clears the label instead of showing a price of nothing; a blank
    /// Flush passes 0 for that reason.
    /// </summary>
    private void FlushLQ( int lq )
    {
        if (mRLZQ == null)
        {
            return;
        }

        if (lq <= 0)
        {
            mRLZQ.text = string.Empty;
            return;
        }

        mRLZQ.text = ClientRTextSupport.GetPriceRichTextEx(Common.TConsumeType.LingQi, lq);
    }

    /// <summary>
    /// Same rule as FlushLQ, for the unbound-money cost.
    /// </summary>
    private void FlushPrice( int price )
    {
        if (mRLPrice == null)
        {
            return;
        }

        if (price <= 0)
        {
            mRLPrice.text = string.Empty;
            return;
        }

        mRLPrice.text = ClientRTextSupport.GetPriceRichTextEx(Common.TConsumeType.UnBoundMoney, price);
    }

    /// <summary>
    /// Converts the current property list into display strings and fills the ten left-hand rows,
    /// turning on the row effect for each filled row. For example, three strings fill rows 0 to 2
    /// and light their effects, while rows 3 to 9 are cleared and their effects hidden. A null or
    /// empty list clears every row.
    /// </summary>
    private void FlushCurStatProp(List<PBMsgProp> pbMsgProp)
    {
        if (mLabelCurrentProps == null)
        {
            return;
        }
        
        List <string> propList = null;
        Common.ItemStaticProperty proList = null;
        if (pbMsgProp != null)
        {
            proList = new Common.ItemStaticProperty();
            proList.LoadFromPB(pbMsgProp);
            propList = proList.GetRTextListEx("Unknown");
        }

        ///---------------补丁代码，如果没有结果就将之前显示的属性全灭了--------------
        if (proList == null)
        {
            for (int i = 0; i < PropsCountMax; i++)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }

                if (mCurrentEffect != null && mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(false);
                }
            }

            return;
        }

        if (propList == null || propList.Count == 0)
        {
            for (int i = 0; i < PropsCountMax; i++)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }

                if (mCurrentEffect != null && mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(false);
                }
            }

            return;
        }

        for (int i = 0; i < PropsCountMax; i++)
        {
            if (propList.Count > i)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = propList[i];
                }

                if (mCurrentEffect != null && mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(true);
                }
            }
            else
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }

                if (mCurrentEffect != null && mCurrentEffect[i] != null)
                {
                    mCurrentEffect[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same as FlushCurStatProp for the candidate roll in the right-hand column and its effect
    /// objects; with no candidate roll the whole column is blank.
    /// </summary>
    private void FlushEvaluateProp(List<PBMsgProp> pbMsgProp)
    {
        if (mLabelNextProps == null)
        {
            return;
        }

        List <string> propList = null;
        Common.ItemStaticProperty proList = null;
        if (pbMsgProp != null)
        {
            proList = new Common.ItemStaticProperty();
            proList.LoadFromPB(pbMsgProp);
            propList = proList.GetRTextListEx("Unknown");
        }

        ///---------------补丁代码，如果没有结果就将之前显示的属性全灭了--------------
        if (proList == null)
        {
            for (int i = 0; i < PropsCountMax; i++)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }

                if (mNextEffect[i] != null)
                {
                    mNextEffect[i].SetActive(false);
                }
            }

            return;
        }

        if (propList == null || propList.Count == 0)
        {
            for (int i = 0; i < PropsCountMax; i++)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }

                if (mNextEffect[i] != null)
                {
                    mNextEffect[i].SetActive(false);
                }
            }

            return;
        }


        for (int i = 0; i < PropsCountMax; i++)
        {
            if (propList.Count > i)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = propList[i];
                }

                if (mNextEffect[i] != null)
                {
                    mNextEffect[i].SetActive(true);
                }
            }
            else
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }

                if (mNextEffect[i] != null)
                {
                    mNextEffect[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Builds the star text for the current roll against the item's sheet. The property object is
    /// always created, so a null list is still loaded before the sheet check, and the label is
    /// blank when the location has no item or sheet.
    /// </summary>
    private void FlushCurStar(List<PBMsgProp> propList, INVENTORY.TInvLocation tInv)
    {
        if (mRLCurStar == null)
        {
            return;
        }
        
        Common.ItemStaticProperty proList = null;
        if (proList == null)
        {
            proList = new Common.ItemStaticProperty();
        }
        proList.LoadFromPB(propList);

        GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInv);
        T3Sheets.ItemSheet sheet = null;
        if (slot != null)
        {
            sheet = slot.GetSheet();
        }

        if (sheet == null)
        {
            mRLCurStar.text = String.Empty;
        }
        else
        {
            mRLCurStar.text = proList.GetStarsString(sheet);
        }
    }

    /// <summary>
    /// Same as FlushCurStar for the candidate roll.
    /// </summary>
    private void FlushEvaStar(List<PBMsgProp> propList, INVENTORY.TInvLocation tInv)
    {
        if (mRLEvaStar == null)
        {
            return;
        }

        Common.ItemStaticProperty proList = null;
        if (proList == null)
        {
            proList = new Common.ItemStaticProperty();
        }

        proList.LoadFromPB(propList);

        GameItemSlot slot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInv);
        T3Sheets.ItemSheet sheet = null;
        if (slot != null)
        {
            sheet = slot.GetSheet();
        }

        if (sheet == null)
        {
            mRLEvaStar.text = String.Empty;
        }
        else
        {
            mRLEvaStar.text = proList.GetStarsString(sheet);
        }
    }

    /// <summary>
    /// Shows the current score, the candidate score and their difference; both score labels must
    /// exist or nothing is updated. Any score of zero or below blanks its label and zeroes the
    /// difference.
    /// </summary>
    private void FlushScore(PBMsgEvaInfo currentInfo)
    {
        if (mRLEquipScore == null)
        {
            return;
        }

        if (mRLEquioScoreNext == null)
        {
            return;
        }

        if (currentInfo == null)
        {
            mRLEquipScore.text = String.Empty;
            mRLEquioScoreNext.text = String.Empty;
            if (mRLScoreDiff != null)
            {
                mRLScoreDiff.text = String.Empty;
            }

            return;
        }

        int currentScore = currentInfo.score_cur;
        // A candidate score only counts when a candidate roll exists; with an empty pro_ech the
        // score is taken as 0, so the next score and the difference both blank.
        int nextScore = (currentInfo.pro_ech == null || currentInfo.pro_ech.Count <= 0) ? 0 : currentInfo.score_ech;
        int scoreDiff = nextScore - currentScore;

        if (nextScore <= 0)
        {
            scoreDiff = 0;
        }

        if (currentScore <= 0)
        {
            mRLEquipScore.text = String.Empty;
            scoreDiff = 0;
        }
        else
        {
            mRLEquipScore.text = currentScore.ToString();   
        }

        if (nextScore <= 0)
        {
            mRLEquioScoreNext.text = String.Empty;
            scoreDiff = 0;
        }
        else
        {
            mRLEquioScoreNext.text = nextScore.ToString();
        }

        if (mRLScoreDiff != null)
        {
            // Example: a current score of 120 and a candidate of 150 give green "+30"; a candidate
            // of 100 gives red "-20". A difference of zero clears the text and leaves the colour
            // as it was.
            if (scoreDiff > 0)
            {
                mRLScoreDiff.text = string.Format("+{0}", scoreDiff.ToString());
                mRLScoreDiff.color = Color.green;
            }
            else if (scoreDiff == 0)
            {
                mRLScoreDiff.text = string.Empty;
            }
            else
            {
                if (currentInfo.pro_ech == null || currentInfo.pro_ech.Count < 1)
                {
                    mRLScoreDiff.text = string.Empty;
                }
                else
                {
                    mRLScoreDiff.text = scoreDiff.ToString();
                    mRLScoreDiff.color = Color.red;
                }
            }
        }
    }

    #endregion Flush

    #region 成功Effect
    /// <summary>
    /// Starts both particle systems only when both were found; if either is missing neither plays
    /// and false is returned. OnEvaResponse ignores the result.
    /// </summary>
    public bool PlaySuccessEffect()
    {
        if (mSuccessEffect != null && mLightEffect != null)
        {
            mSuccessEffect.Play();

            mLightEffect.Play();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Plays the success sound when the audio source was found and returns whether it did; the
    /// source is enabled in Awake.
    /// </summary>
    public bool PlaySuccessMusic()
    {
        if (mSuccessAudio != null)
        {
            mSuccessAudio.Play();
            return true;
        }

        return false;
    }

    #endregion
}
