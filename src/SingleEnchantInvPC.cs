/*
 * Runs a panel for enchanting one item. The player places an equipment piece and an enchant stone,
 * the panel shows the item's current extra attributes next to a candidate set from the server, and
 * the player can request an enchant or a replace. Awake finds child widgets by path, wires the
 * button and item-slot clicks, and registers four event handlers that OnRemove later unregisters.
 * Choosing or preloading equipment stores its location, picks the first stone in the bag and
 * derives mType, then sends an info request. Each successful server reply stores ech_info in
 * currentMsgInfo and passes it to FlushAllEnchantInfo, which redraws the labels and effect
 * objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ZentaRix;
using FenteDex;
using Common;
//单条装备附体界面
public class SingleEnchantInvPC : GameUIPanelBase
{
    //属性条数
    private const int PropsCountMax = 10;

    #region 组件

    /// <summary>
    /// Location of the equipment being enchanted. The enchant and replace handlers only send
    /// requests when this is set, and FlushAllEnchantInfo blanks the panel when no sheet can be
    /// read from it.
    /// </summary>
    private INVENTORY.TInvLocation mCurrentEquipInv = null;          //装备所在容器
    /// <summary>
    /// Location of the stone in use. It is set by a stone selection or by taking the first entry of
    /// the sorted bag list when equipment is set. SetPropInfo and the mType lookup read it.
    /// </summary>
    private INVENTORY.TInvLocation mCurrentPropInv = null;           //当前附魂石所在容器

    /// <summary>
    /// Latest ech_info from a reply whose ret_code was 1. Each of the three response handlers
    /// overwrites it before redrawing.
    /// </summary>
    private PBMsgEchInfo currentMsgInfo = null;                     //当前装备附体信息
    /// <summary>
    /// Shared buffer for building child paths in Awake. Its Length is reset before each format so
    /// paths don't run together. OnRemove drops it.
    /// </summary>
    private StringBuilderEx builder = new StringBuilderEx(50);

    private ExUIButton uiHelpBtn = null;                                       // 帮助
    private ExUIButton btnGiveMeNextProp = null;                              // 附体按钮
    private ExUIButton btnReplace = null;                                     // 替换原附体为当前附体
    
    /// <summary>
    /// One effect object per attribute row, indexed the same as mLabelCurrentProps.
    /// ShowAttributeEffect toggles it on or off.
    /// </summary>
    private GameObject[] mCurrentEffect = new GameObject[PropsCountMax];             //当前附体属性特效
    /// <summary>
    /// One effect object per candidate row, indexed the same as mLabelNextProps.
    /// ShowChangeAttributeEffect turns it on where a row's text would change.
    /// </summary>
    private GameObject[] mNextEffect = new GameObject[PropsCountMax];                //附体属性特效

    /// <summary>
    /// Rich-text rows for the item's present attributes. Rows past the received list are blanked.
    /// </summary>
    private ExUIRichLabel[] mLabelCurrentProps = new ExUIRichLabel[PropsCountMax];   //属性
    /// <summary>
    /// Rich-text rows for the candidate attributes returned in pro_ech.
    /// </summary>
    private ExUIRichLabel[] mLabelNextProps = new ExUIRichLabel[PropsCountMax];      //附体属性

    private UILabel mLabelItemLevel = null;                                    // 等级标签
    private ExUIRichLabel mRLEquipScore = null;                                // 装备当前评分
    private ExUIRichLabel mRLEquipImprove = null;                              // 装备提升点数
    private ExUIRichLabel mRLCostPrice = null;

    private UIGameItemEx2 mCurrentEquipItem = null;                              // 当前附体装备Item
    private UIGameItemEx2 mCurrentPropItem = null;                               // 当前附魂石Item

    private GameObject mEnchantObj = null;                                        //根节点
    private ParticleSystem mSuccessEffect;                                        //成功特效
    private AudioSource mSuccessAudio;                                            //成功音效

    /// <summary>
    /// Kind of the chosen stone: Lock, UnLock or None. It picks the request code in
    /// OnEnchantOneClicked and the glow rule in ShowAttributeEffect.
    /// </summary>
    private SingelEnchantType mType;                                              //附魂石类型

    #endregion
    #region 初始化

    //添加组件
    void Awake()
    {
        // All lookups below are relative to this container. If it or the "lock" child is missing,
        // Awake returns early, so no buttons are wired and no event handlers are registered.
        GameObject container = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
        if (container == null)
        {
            return;
        }
      
        // This root is also what OnHiding and OnDisplaying switch on and off.
        mEnchantObj = ObjectCommon.GetChild(container, "lock", false);
        if (mEnchantObj == null)
        {
            return;
        }
        //成功音效
        mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(container, "music/m_monster");
        // The audio source is only enabled here. PlayEffectAndMusic starts it after a successful
        // reply.
        if (mSuccessAudio != null)
        {
            mSuccessAudio.enabled = true;
        }
      
        //成功特效
        mSuccessEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mEnchantObj, "lock/xl/in/effect/u_succes");

        //当前打开后属性
        for (int i = 0; i < PropsCountMax; ++i)
        {
            // Clears the shared builder so each path is formatted from scratch. For example, i = 0
            // gives "effect/1" and i = 9 gives "effect/10".
            builder.Length = 0;
            // A missing effect child leaves a null entry. PlayAttributeEffect and
            // StopAttributeEffect skip null entries.
            mCurrentEffect[i] = ObjectCommon.GetChild(container, builder.AppendFormat("effect/{0}", i + 1).ToString(), false);
            if(mCurrentEffect[i] != null)
            {
                mCurrentEffect[i].SetActive(false);
            }
        }

        //打开后属性
        for (int i = 0; i < PropsCountMax; ++i)
        {
            builder.Length = 0;
            // The candidate effects use an "l" prefix: i = 0 gives "effect/l1".
            mNextEffect[i] = ObjectCommon.GetChild(container, builder.AppendFormat("effect/l{0}", i + 1).ToString(), false);
            if (mNextEffect[i] != null)
            {
                mNextEffect[i].SetActive(false);
            }
        }

        //帮助
        uiHelpBtn = ObjectCommon.GetChildExUIButton(mEnchantObj, "b_help");
        if (uiHelpBtn != null)
        {
            // The help handler is set with plain assignment, which replaces any existing handler.
            // The two buttons below add theirs with +=.
            uiHelpBtn.OnButtonClick = OnHelpBtnClick;
        }

        //附体按钮
        btnGiveMeNextProp = ObjectCommon.GetChildExUIButton(mEnchantObj, "xl/in/b_xilian");
        if (btnGiveMeNextProp != null)
        {
            // Clicking the enchant button sends either the lock or the unlock request, chosen by
            // mType.
            btnGiveMeNextProp.OnButtonClick += OnEnchantOneClicked;
        }

        //替换按钮
        btnReplace = ObjectCommon.GetChildExUIButton(mEnchantObj, "xl/in/b_tihuan");
        if (btnReplace != null)
        {
            // Clicking the replace button asks the server to apply the candidate attributes.
            btnReplace.OnButtonClick += OnReplaceEnchantClicked;
        }

        //当前打开属性
        GameObject currentPropObj = null;
        for (int i = 0; i < PropsCountMax; i++)
        {
            builder.Length = 0;
            // The row index is appended directly after "l1". For example, i = 0 gives ".../l11"
            // and i = 9 gives ".../l110".
            currentPropObj = ObjectCommon.GetChild(mEnchantObj, builder.AppendFormat("xl/in/shuxing/l1{0}", (i + 1)).ToString(), false);
            if (currentPropObj != null)
            {
                mLabelCurrentProps[i] = currentPropObj.GetComponent<ExUIRichLabel>();
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }
            }
        }

        //附体属性
        GameObject nextPropObj = null;
        for (int j = 0; j < PropsCountMax; j++)
        {
            builder.Length = 0;
            // Same pattern for candidate rows: j = 0 gives ".../l21" and j = 9 gives ".../l210".
            nextPropObj = ObjectCommon.GetChild(mEnchantObj, builder.AppendFormat("xl/in/shuxing/l2{0}", (j + 1)).ToString(), false);
            if (nextPropObj != null)
            {
                mLabelNextProps[j] = nextPropObj.GetComponent<ExUIRichLabel>();
                if (mLabelNextProps[j] != null)
                {
                    mLabelNextProps[j].text = string.Empty;
                }
            }
        }

        // Shows the userMinLevel of the selected equipment sheet.
        mLabelItemLevel = ObjectCommon.GetChildUILabel(mEnchantObj, "xl/in/equip/l3");                //要求等级
        mRLEquipScore = ObjectCommon.GetChildRichLabel(mEnchantObj, "xl/in/rl4");                    //当前装备评分
        mRLEquipImprove = ObjectCommon.GetChildRichLabel(mEnchantObj, "xl/in/rl6");                    //装备提升
        // Unlike the other labels, this one is looked up directly under the root rather than under
        // "xl/in".
        mRLCostPrice = ObjectCommon.GetChildRichLabel(mEnchantObj, "rl3");                            //消耗金额

        GameObject currentEquipObj= ObjectCommon.GetChild(mEnchantObj, "xl/in/it1", false);
        if(currentEquipObj != null)
        {
            // The item widget is added at runtime. Clicking it opens the equipment picker, or
            // clears the slot when it is already filled.
            mCurrentEquipItem = currentEquipObj.AddComponent<UIGameItemEx2>();
            if(mCurrentEquipItem != null)
            {
                mCurrentEquipItem.SetOnClicked(OnSelectSingleEnchantEquip);
            }
        }

        GameObject currentPropObj1 = ObjectCommon.GetChild(mEnchantObj, "xl/in/it2", false);
        if(currentPropObj1 != null)
        {
            // The stone slot is built the same way. Its click leads to OnSelectSingleEnchantProp.
            mCurrentPropItem = currentPropObj1.AddComponent<UIGameItemEx2>();
            if(mCurrentPropItem != null)
            {
                mCurrentPropItem.SetOnClicked(OnSelectSingleEnchantProp);
            }
        }                 

        //初始化控件值
        InitUIComponent();

        //消息监听
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEchInfoRet, OnReceiveEcchantOneInfoResponse);
        // These four registrations must match the RemoveProcessFunction calls in OnRemove, or
        // handlers would outlive the panel.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEchRet, OnReceiveReplaceEchOneResponse);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEchOneRet, OnReceiveEchOneResponse);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
    }

    //初始化 控件
    public void InitUIComponent()
    {
        // Resets the panel to blank: both label columns are emptied and the four single-value
        // labels are cleared by passing null.
        if (mLabelCurrentProps != null)
        {
            for (int i = 0; i < mLabelCurrentProps.Length; ++i)
            {
                if (mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }
            }
        }

        if (mLabelNextProps != null)
        {
            for (int i = 0; i < mLabelNextProps.Length; ++i)
            {
                if (mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }
            }
        }

        // Passing null makes each Flush method write an empty string.
        FlushItemLevel(null);                
        FlushEquipScore(null);       
        FlushEquipImprove(null);
        FlushCostPrice(null);
    }

    /// <summary>
    /// Hides the forging window before showing this panel. If the pre-polish unit exists, the item
    /// it holds is loaded as the equipment.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        //关闭单条锻造界面
        GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PSB_SingleBaptize");

        // With no pre-polish unit there is nothing to preload, so the panel keeps its previous
        // state.
        if(UIPolishPcEx.GetNewPrePolishUnit() == null)
        {
            return;
        }
        //不为空，将预设的物品放入
        PushPreItem();
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Unregisters the same four handlers that Awake added, then releases the cached widget
    /// references.
    /// </summary>
    public override void OnRemove()
    {       
        //消息监听
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEchInfoRet, OnReceiveEcchantOneInfoResponse);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEchRet, OnReceiveReplaceEchOneResponse);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEchOneRet, OnReceiveEchOneResponse);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);

        if(builder != null)
        {
            builder.Length = 0;
            builder = null;
        }

        uiHelpBtn = null;
        btnGiveMeNextProp = null;
        btnReplace = null;
        // Once these arrays are null, the label flush methods return at their first null check.
        mLabelCurrentProps = null;
        mLabelNextProps = null;
        mLabelItemLevel = null;
        mRLEquipImprove = null;
        mRLEquipScore = null;
        mRLCostPrice = null;
        mEnchantObj = null;
        mSuccessEffect = null;
    }

    private void OnHelpBtnClick()
    {
        // Opens the story guide window with the forging key.
        Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.duan_zao);
    }

    #endregion

    #region 附体按钮处理
    //按钮点击
    private void OnEnchantOneClicked()
    {
        // Nothing is sent until an equipment piece is selected.
        if (mCurrentEquipInv == null)
        {
            return;
        }
        // Lock stones send code 1 and unlock stones send code 2 for the same equipment location.
        // The reply comes back as enGEItemEchOneRet.
        if (mType == SingelEnchantType.Lock)
        {
            SendLockEnchant(mCurrentEquipInv);
        }
        else if(mType == SingelEnchantType.UnLock)
        {
            SendUnLockEnchant(mCurrentEquipInv);
        }
        else
        {
            // With mType None, no stone of a known kind is chosen. A message is shown and the
            // button highlight is removed.
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FOUND_PROP");
            ButtonEmphasize(false);
            return;
        }
        // The highlight stays on after a request is sent, whether or not the server later accepts
        // it.
        ButtonEmphasize(true);
    }
               
    //发送锁定
    private void SendLockEnchant(INVENTORY.TInvLocation equipInv)
    {
        // Code 1 sends the lock variant of the single-enchant request.
        T3MsgHandle.MsgItem.SendSingleEnchant(equipInv, 1);
    }

    //发送解锁
    private void SendUnLockEnchant(INVENTORY.TInvLocation equipInv)
    {
        // Code 2 sends the unlock variant.
        T3MsgHandle.MsgItem.SendSingleEnchant(equipInv, 2);
    }

    //消息返回
    private void OnReceiveEchOneResponse(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        // The reply is read from parameter 0 of the event. A missing reply is ignored.
        PBMsgEchOneResponse response = eve.GetParameter<PBMsgEchOneResponse>(0);
        if (response == null)
        {
            return;
        }
        // Any ret_code other than 1 is shown through MessageCodeMgr, with the number passed as
        // text, and the view is left unchanged.
        if (response.ret_code != 1)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response.ret_code.ToString());
            return;
        }
        // enEnchant redraws both columns and the improvement value so the new candidate set can be
        // compared with the current one.
        currentMsgInfo = response.ech_info;
        FlushAllEnchantInfo(currentMsgInfo, EchType.enEnchant);

        //播放特效和声音
        PlayEffectAndMusic();
    }

    #endregion

    #region 替换按钮处理

    //替换按钮
    //点击替换按钮
    private void OnReplaceEnchantClicked()
    {
        //向服务器发送消息
        if (mCurrentEquipInv != null)
        {
            // Code 2 is sent to the enchant-item request. The reply arrives as enGEItemEchRet in
            // OnReceiveReplaceEchOneResponse.
            T3MsgHandle.MsgItem.SendEnchantItem(mCurrentEquipInv, 2);
        }
    }

    //消息返回
    private void OnReceiveReplaceEchOneResponse(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        PBMsgEchResponse response = eve.GetParameter<PBMsgEchResponse>(0);
        if (response == null)
        {
            return;
        }
        // Only ret_code 1 updates the view and plays the success effect and sound.
        if (response.ret_code == 1)
        {
            currentMsgInfo = response.ech_info;
            // enReplace shows the new current attributes and clears the candidate column, its
            // effects and the improvement label.
            FlushAllEnchantInfo(currentMsgInfo, EchType.enReplace);

            //播放特效和声音
            PlayEffectAndMusic();
        }
        else
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response.ret_code.ToString());
        }
    }

    #endregion

    #region 点击装备处理
    /// <summary>
    /// Works as a toggle. If the slot already holds an item it is cleared along with the panel; if
    /// it is empty the equipment picker opens.
    /// </summary>
    private void OnSelectSingleEnchantEquip(UIGameItemEx2 currentEquip)
    {
        if (currentEquip == null)
        {
            return;
        }
        // Clearing resets mType and the equipment location, and empties both slot widgets.
        // mCurrentPropInv keeps its old value.
        if (currentEquip.GetInfo() != null)
        {
            //清空当前信息
            mType = SingelEnchantType.None;
            mCurrentEquipInv = null;
            if (mCurrentEquipItem != null)
            {
                mCurrentEquipItem.Clear();
            }
            if (mCurrentPropItem != null)
            {
                mCurrentPropItem.Clear();
            }
            // With no equipment location, FlushAllEnchantInfo finds no sheet and blanks every
            // label and effect.
            FlushAllEnchantInfo(null, EchType.UnKnown);
            ButtonEmphasize(false);
            return;
        }
        //获取筛选后物品
        PlayerInvManager.CItemFilterParam equipFilterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.SingleEnchant);
        // Lists bag equipment that passes the SingleEnchant filter. The picker opens with
        // FlushSingleEnchantEquip as its callback and a count argument of 1.
        List<INVENTORY.TInvLocation> allItemInvs = Singleton<PlayerInvManager>.GetInstance().GetSortedList(equipFilterParam, TItemAssemble.enBagEquip, null);

        //显示物品窗口
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, allItemInvs, FlushSingleEnchantEquip, 1, true);
    }

    //更新装备界面
    private void FlushSingleEnchantEquip(INVENTORY.TInvLocation equipInv)
    {
        // A null choice leaves the current state untouched.
        if(equipInv == null)
        {
            return;
        }
        mCurrentEquipInv = equipInv;
        if(mCurrentEquipItem != null)
        {
            mCurrentEquipItem.SetInfo(mCurrentEquipInv);

            //与预锻造界面联动
            UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(mCurrentEquipInv,PolishViewType.Count);
            //发送消息，添加装备超强属性
            SendEnchantOneInfoToServer(mCurrentEquipInv);
        }

        //装备更改，附魂石改变
        PlayerInvManager.CItemFilterParam propFilterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchantStone);
        // Picks the first entry of the sorted stone list automatically. If the bag has no stones,
        // the previous mCurrentPropInv and mType stay as they were.
        List<INVENTORY.TInvLocation> allItemInvs = Singleton<PlayerInvManager>.GetInstance().GetSortedList(propFilterParam, TItemAssemble.enBag, null);

        if(allItemInvs != null && allItemInvs.Count > 0)
        {
            mCurrentPropInv = allItemInvs[0];
            //获取附魂石类型
            mType = GetPropLockType(mCurrentPropInv);
        }
       
    }

    //将更改装备发送给服务器
    private void SendEnchantOneInfoToServer(INVENTORY.TInvLocation mCurrentInv)
    {
        if (mCurrentInv == null)
        {
            return;
        }
        // The server replies as enGEItemEchInfoRet, which OnReceiveEcchantOneInfoResponse handles.
        T3MsgHandle.MsgItem.SendEnchantInfoItem(mCurrentInv);
    }

    //收到服务器反馈附体信息
    private void OnReceiveEcchantOneInfoResponse(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        PBMsgEchInfoResponse response = eve.GetParameter<PBMsgEchInfoResponse>(0);
        if (response == null)
        {
            return;
        }
        // On ret_code 1, the reply drives a full enEchInfo redraw. Any other code is only shown as
        // a message.
        if (response.ret_code == 1)
        {
            currentMsgInfo = response.ech_info;
            FlushAllEnchantInfo(currentMsgInfo, EchType.enEchInfo);
        }
        else
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(response.ret_code.ToString());
        }
    }

    #endregion

    #region 点击附魂石处理
    //选择附魂石
    private void OnSelectSingleEnchantProp(UIGameItemEx2 currentProp)
    {
        if(currentProp == null)
        {
            return;
        }
        // A filled stone slot is cleared and mType reset, but the method does not return, so the
        // picker opens straight after.
        if(currentProp.GetInfo() != null)
        {
            mType = SingelEnchantType.None;
            if(mCurrentPropItem != null)
            {
                mCurrentPropItem.Clear();
            }
        }

        // Stones are listed from the plain bag, while equipment is listed from bag equipment.
        PlayerInvManager.CItemFilterParam equipFilterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchantStone);
        List<INVENTORY.TInvLocation> allItemInvs = Singleton<PlayerInvManager>.GetInstance().GetSortedList(equipFilterParam, TItemAssemble.enBag,null);

        //显示物品窗口
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, allItemInvs, FlushSingleEnchantProp, 1, true);
    }

    //更新附魂石界面
    private void FlushSingleEnchantProp(INVENTORY.TInvLocation propInv)
    {
        if(propInv == null)
        {
            return;
        }
        mCurrentPropInv = propInv;
        // mType is recomputed from the new stone before SetPropInfo redraws the slot.
        mType = GetPropLockType(mCurrentPropInv);
        SetPropInfo(mCurrentPropItem, mCurrentPropInv, mCurrentEquipInv, mType);

        // Asks for fresh info for the current equipment. SendEnchantOneInfoToServer ignores a null
        // location.
        SendEnchantOneInfoToServer(mCurrentEquipInv);
    }

    //一旦放入装备栏，就判定是否为空
    private void OnItemEquipEvent(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }
        // A reply missing the move data or either item is ignored.
        PBMsgItemMoveInform response = eve.GetParameter<PBMsgItemMoveInform>(0);
        if (response == null || response.src_item == null || response.dsc_item == null)
        {
            return;
        }
        // The source is treated as a bag slot and the destination as an equipment slot, built from
        // the reply's slot numbers.
        INVENTORY.TInvLocation srcItemInv = new INVENTORY.TInvLocation(INVENTORY.TInventory.enBag,response.src_item.slot);
        INVENTORY.TInvLocation dsdItemInv = new INVENTORY.TInvLocation(INVENTORY.TInventory.enEquipment,response.dsc_item.slot);

        if(srcItemInv == null || dsdItemInv == null || mCurrentEquipInv == null)
        {
            return;
        }
        //判断是否为当前装备
        if(srcItemInv.Slot == mCurrentEquipInv.Slot)
        {
            //如果装备栏的物品和当前附体装备是同一个，则去掉该装备数据，清空界面
            mCurrentEquipInv = null;
            // The check compares slot numbers only. If the current equipment is at slot 5 and any
            // move reports source slot 5, the equipment location is dropped and the attribute view
            // is blanked.
            FlushAllEnchantInfo(null, EchType.UnKnown);
        }
    }

    #endregion

    #region 更新UI数值
    //统一外部调用更新
    private void FlushAllEnchantInfo(PBMsgEchInfo echInfo, EchType enType)
    {
        //当前装备sheet
        T3Sheets.ItemSheet itemSheet = GetItemSheet(mCurrentEquipInv);
        // The equipment sheet is read fresh each time. Without a reply or a sheet, every label is
        // cleared and every effect is stopped.
        if (echInfo == null || itemSheet == null)
        {
            FlushItemLevel(null);           //装备要求等级
            FlushEquipScore(null);       //当前装备分数
            FlushEquipImprove(null);     //提升点数
            FlushCostPrice(null);        //花费魔法币
            FlushCurrentAddPropChanged(null, null);
            FlushNextAddPropChanged(null, null);
            ShowAttributeEffect(null, null,SingelEnchantType.None);
            ShowChangeAttributeEffect(null, null,null);
            return;
        }

        //刷新附魂石组件
         SetPropInfo(mCurrentPropItem, mCurrentPropInv,mCurrentEquipInv, mType);

         // Score, cost and level are refreshed for every reply type. Only the columns and effects
         // depend on enType.
         FlushEquipScore(echInfo);       //当前装备分数
         FlushCostPrice(echInfo);        //花费魔法币
         FlushItemLevel(itemSheet);           //装备要求等级

         // enEchInfo and enEnchant show the same view. For any other non-null type, including
         // UnKnown, only the stone slot, score, cost and level are refreshed.
         if (enType == EchType.enEchInfo)
         {
             FlushEquipImprove(echInfo);     //提升点数
             FlushCurrentAddPropChanged(echInfo.pro_cur, itemSheet);
             FlushNextAddPropChanged(echInfo.pro_ech, itemSheet);
             ShowAttributeEffect(echInfo.pro_cur, itemSheet, mType);
             ShowChangeAttributeEffect(echInfo.pro_cur, echInfo.pro_ech, itemSheet);
         }
        else if (enType == EchType.enEnchant)
         {
             FlushEquipImprove(echInfo);     //提升点数
             FlushCurrentAddPropChanged(echInfo.pro_cur, itemSheet);
             FlushNextAddPropChanged(echInfo.pro_ech, itemSheet);
             ShowAttributeEffect(echInfo.pro_cur, itemSheet,mType);
             ShowChangeAttributeEffect(echInfo.pro_cur, echInfo.pro_ech, itemSheet);
         }
         else if (enType == EchType.enReplace)
         {
             // Under enReplace the improvement label is blanked by passing null, and the candidate
             // column and change effects are cleared.
             FlushEquipImprove(null);     //提升点数
             FlushCurrentAddPropChanged(echInfo.pro_cur, itemSheet);
             FlushNextAddPropChanged(null , null);
             ShowAttributeEffect(echInfo.pro_cur, itemSheet,mType);
             ShowChangeAttributeEffect(null, null,null);
         }        
    }

    //更新要求等级数值
    private void FlushItemLevel(T3Sheets.ItemSheet currentItem)
    {
        if(mLabelItemLevel == null)
        {
            return;
        }
        if(currentItem == null)
        {
            mLabelItemLevel.text = string.Empty;
        }
        else
        {
            // Shows the equipment sheet's minimum user level as plain text.
            mLabelItemLevel.text = currentItem.userMinLevel.ToString();
        }
    }

    //更新当前装备分数
    private void FlushEquipScore(PBMsgEchInfo echInfo)
    {
        if (mRLEquipScore == null)
        {
            return;
        }
        if (echInfo == null)
        {
            mRLEquipScore.text = string.Empty;
        }
        else
        {
            // Shows score_cur, the score with the present attributes.
            mRLEquipScore.text = echInfo.score_cur.ToString();
        }
    }

    //更新提示点数值
    private void FlushEquipImprove(PBMsgEchInfo echInfo)
    {
        if (mRLEquipImprove == null)
        {
            return;
        }
        if (echInfo == null)
        {
            mRLEquipImprove.text = string.Empty;
        }
        else
        {
            //没有启魂后的属性
            if (echInfo.pro_ech.Count < 1)
            {
                // With no candidate attributes, the improvement shows "0" and keeps its previous
                // color.
                mRLEquipImprove.text = "0";
            }
            else
            {
                // Difference between the candidate and present scores. For example, 1250 - 1200 =
                // 50 is shown green, and 1150 - 1200 = -50 is shown red. Zero counts as green.
                int improveScore = echInfo.score_ech - echInfo.score_cur;
                if (improveScore >= 0)
                {
                    mRLEquipImprove.text = improveScore.ToString();
                    mRLEquipImprove.color = Color.green;
                }
                else
                {
                    mRLEquipImprove.text = improveScore.ToString();
                    mRLEquipImprove.color = Color.red;
                }
            }
        }
    }

    //更新花费
    private void FlushCostPrice(PBMsgEchInfo echInfo)
    {
        if (mRLCostPrice == null)
        {
            return;
        }
        if (echInfo == null)
        {
            mRLCostPrice.text = string.Empty;
        }
        else
        {
            // cost_my is formatted as an unbound-money price in rich text.
            mRLCostPrice.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundMoney, echInfo.cost_my);
        }
    }

    //更新当前属性之变化
    private void FlushCurrentAddPropChanged(List<PBMsgProp> current,T3Sheets.ItemSheet itemSheet)
    {
        if(mLabelCurrentProps == null)
        {
            return;
        }
        // Without an equipment sheet the attribute texts can't be built, so all ten rows are
        // blanked.
        if(itemSheet == null)
        {
            for(int i=0; i< PropsCountMax; ++i)
            {
                if(mLabelCurrentProps[i] != null)
                {
                    mLabelCurrentProps[i].text = string.Empty;
                }
            }
            return;
        }
        ItemAdditonalProperty currentProp = new ItemAdditonalProperty();
        // The same sheet ItemClass and itemClassValue are passed to both columns, so their row
        // texts can be compared with each other.
        currentProp.LoadFromPB(current);              //从message中反序列化ItemAddtionalPropertyItem
        //获取属性的富文本列表
        List<string> propList = currentProp.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);
        // Fills rows in list order. For example, three entries fill rows 0 to 2 and blank rows 3
        // to 9. Entries past the tenth are not shown.
        if(propList != null && propList.Count != 0)
        {
            for(int i =0;i < PropsCountMax; ++i)
            {
                if (propList.Count > i)
                {
                    if (mLabelCurrentProps[i] != null)
                    {
                        mLabelCurrentProps[i].text = propList[i];
                    }
                }
                else
                {
                    if (mLabelCurrentProps[i] != null)
                    {
                        mLabelCurrentProps[i].text = string.Empty;
                    }
                }
            }
        }
        else
        {
            for (int k = 0; k < PropsCountMax; ++k)
            {
                if (mLabelCurrentProps[k] != null)
                {
                    mLabelCurrentProps[k].text = string.Empty;
                }
            }
        }
    }

    //更新附体属性
    private void FlushNextAddPropChanged(List<PBMsgProp> enchant, T3Sheets.ItemSheet itemSheet)
    {
        if(mLabelNextProps == null)
        {
            return;
        }
        // Same rules as the current column, applied to pro_ech and the candidate rows.
        if(itemSheet == null)
        {
            for(int i =0;i < PropsCountMax; ++i)
            {
                if(mLabelNextProps[i] != null)
                {
                    mLabelNextProps[i].text = string.Empty;
                }
            }
            return;
        }
        ItemAdditonalProperty currentProp = new ItemAdditonalProperty();         
        currentProp.LoadFromPB(enchant);
        List<string> propList = currentProp.GetPorpRTextList(itemSheet.ItemClass,itemSheet.itemClassValue);
        // An empty or null candidate list blanks all ten rows.
        if(propList != null && propList.Count != 0)
        {
            for(int i =0;i < PropsCountMax; ++i)
            {
                if (propList.Count > i)
                {
                    if (mLabelNextProps[i] != null)
                    {
                        mLabelNextProps[i].text = propList[i];
                    }
                }
                else
                {
                    if (mLabelNextProps[i] != null)
                    {
                        mLabelNextProps[i].text = string.Empty;
                    }
                }
            }
        }
        else
        {
            for (int k = 0; k < PropsCountMax; ++k)
            {
                if (mLabelNextProps[k] != null)
                {
                    mLabelNextProps[k].text = string.Empty;
                }
            }
        }
    }

    //播放、停止当前属性的特效
    private void ShowAttributeEffect(List<PBMsgProp> current, T3Sheets.ItemSheet itemSheet,SingelEnchantType type)
    {
        if(mCurrentEffect == null)
        {
            return;
        }
        // A null sheet turns off every current-attribute effect.
        if(itemSheet == null)
        {
            for(int i=0; i< mCurrentEffect.Length; ++i)
            {
                StopAttributeEffect(mCurrentEffect[i]);
            }
            return;
        }
        ItemAdditonalProperty currentProp = new ItemAdditonalProperty();
        currentProp.LoadFromPB(current);              //从message中反序列化ItemAddtionalPropertyItem
        //获取属性的富文本列表
        List<string> propList = currentProp.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);
        // If the list is empty, the effects keep their previous state. Slots past the list length
        // are not touched.
        if (propList != null && propList.Count != 0)
        {
            for (int i = 0; i < propList.Count && i < PropsCountMax; ++i)
            {
                //首先判断是否需要播放特效
                if (type == SingelEnchantType.Lock)
                {
                    // Lock lights the first N rows, where N comes from GetAddPrpLockCount for the
                    // item class. For example, with N = 2 and 5 attributes, rows 0 and 1 glow and
                    // rows 2 to 4 are turned off.
                    if (propList[i] != null && i < ItemCommonConf.GetAddPrpLockCount(itemSheet.ItemClass))
                    {
                        PlayAttributeEffect(mCurrentEffect[i]);
                    }
                    else
                    {
                        StopAttributeEffect(mCurrentEffect[i]);
                    }
                }
                else if (type == SingelEnchantType.UnLock)
                {
                    // UnLock lights the other part: with N = 2 and 5 attributes, rows 2, 3 and 4
                    // glow.
                    if (propList[i] != null && i >= ItemCommonConf.GetAddPrpLockCount(itemSheet.ItemClass))
                    {
                        PlayAttributeEffect(mCurrentEffect[i]);
                    }
                    else
                    {
                        StopAttributeEffect(mCurrentEffect[i]);
                    }
                }
                else
                {
                    // With type None, every listed row is turned off.
                    StopAttributeEffect(mCurrentEffect[i]);
                }
            }
        }
    }

    //播放、停止改变属性的特效
    private void ShowChangeAttributeEffect(List<PBMsgProp> current,List<PBMsgProp> enchant,T3Sheets.ItemSheet itemSheet)
    {
        if(mNextEffect == null)
        {
            return;
        }
        // A null sheet turns off every candidate effect. The enReplace and clear paths rely on
        // this.
        if(itemSheet == null)
        {
            for(int i=0; i< mNextEffect.Length; ++i)
            {
                StopAttributeEffect(mNextEffect[i]);
            }
            return;
        }
        ItemAdditonalProperty currentProp = new ItemAdditonalProperty();
        currentProp.LoadFromPB(current);              //从message中反序列化ItemAddtionalPropertyItem
        //获取属性的富文本列表
        List<string> currentPropList = currentProp.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);

        ItemAdditonalProperty enchantProp = new ItemAdditonalProperty();
        // Both lists use one sheet, so the same attribute in the same position gives matching
        // text.
        enchantProp.LoadFromPB(enchant);
        //获取属性的富文本列表
        List<string> enchantPropList = enchantProp.GetPorpRTextList(itemSheet.ItemClass, itemSheet.itemClassValue);
      
        //是否有属性发生变化
        if (currentPropList != null && currentPropList.Count != 0 &&
            enchantPropList != null && enchantPropList.Count != 0)
        {
            // Compares current and enchanted attribute text position by position and lights the
            // slot whenever the two strings differ. The loop is bounded by the current list;
            // positions past the end of the enchanted list stay unlit.
            for (int i = 0; i < currentPropList.Count && i < PropsCountMax; ++i)
            {
                if (currentPropList[i] != null && i < enchantPropList.Count && enchantPropList[i] != null && 
                    !currentPropList[i].Equals(enchantPropList[i]))
                {
                    // A row glows only when both texts exist and differ, such as a value changing
                    // from 10 to 12 in the same position.
                    PlayAttributeEffect(mNextEffect[i]);                    
                }
                else
                {                   
                    StopAttributeEffect(mNextEffect[i]);
                }
            }
        }
    }
    #endregion

    #region 外部调用
    /// <summary>
    /// Closes the sell window if it is open and the single-baptize window, then hides the panel
    /// root.
    /// </summary>
    public void OnHiding()
    {
        if(GameUIManager.instance.IsPanelVisible("PSI_Sell"))
        {
            GameUIManager.instance.ShowWindow("PSI_Sell", false, null);
        }
        GameUIManager.instance.ShowWindow("PSB_SingleBaptize", false, null);    

        if(mEnchantObj == null)
        {
            return;
        }
        mEnchantObj.SetActive(false);     
    }

    /// <summary>
    /// When IsGuideUsed returns true, the guide flag is sent to the server, the forging story guide
    /// is shown, and setGuideUse is called with 19. The single-baptize window is then shown and the
    /// root activated.
    /// </summary>
    public void OnDisplaying()
    {
        //检查是否需要进入引导
        if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.DuanZao))
        {
            //发送已经引导过消息
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.DuanZao);

            //进入引导
            Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.duan_zao);

            Singleton<UIUseFlag>.GetInstance().setGuideUse(19);
        }
        GameUIManager.instance.ShowWindow("PSB_SingleBaptize", true,null);
    
        if(mEnchantObj == null)
        {
            return;
        }
        mEnchantObj.SetActive(true);       
    }
    #endregion

    #region 辅助

    //初始化附魂石显示
    private void SetPropInfo(UIGameItemEx2 propUI,INVENTORY.TInvLocation propInv,INVENTORY.TInvLocation equipInv, SingelEnchantType mType)
    {
        // The stone slot is drawn only when both the widget and a stone location exist.
        if(propUI != null && propInv != null)
        {                      
            //判断附魂石类型
            mType = GetPropLockType(mCurrentPropInv);

            T3Sheets.ItemSheet propSheet = GetItemSheet(propInv);
            T3Sheets.ItemSheet equipSheet = GetItemSheet(equipInv);

            if (propSheet != null && equipSheet != null)
            {
                //获取背包中附魂石的数量
                int count = Singleton<PlayerInvManager>.GetInstance().GetItemCount(propSheet.sheetID.Name, TItemAssemble.enBagEquip);

                int needCount = 0;
                if (mType == SingelEnchantType.Lock)
                {
                    // Lock and unlock read their required stone counts from different properties
                    // of the equipment sheet.
                    needCount = equipSheet.GetLockCostCount;
                }
                else if (mType == SingelEnchantType.UnLock)
                {
                    needCount = equipSheet.GetUnLockCostCount;
                }
                
                // Shows the stone sheet with the counted amount in the slot.
                propUI.SetSheet(propSheet, count, 1);

               //按钮特效 
                ButtonEmphasize(true);
            }
            else
            {
                // If either sheet is missing, the button highlight is removed.
                ButtonEmphasize(false);
            }
        }
    }

    //按钮特效
    private void ButtonEmphasize(bool flag)
    {
        // Does nothing if the enchant button was not found in Awake.
        if(btnGiveMeNextProp == null)
        {
            return;
        }
         if (flag)
        {
            btnGiveMeNextProp.EnableEmphasize();
        }
        else
        {
            btnGiveMeNextProp.CancelEmphasize();
        }               
    }

    //将获取到的装备值放在预锻界面
    private void PushPreItem()
    {
        // Follows the same steps as FlushSingleEnchantEquip for the pre-polish item, but also
        // checks that it is equipment and does not send it back to the pre-polish unit.
        INVENTORY.TInvLocation preItem = UIPolishPcEx.GetNewPrePolishUnit().GetTInvLocation();
        if (preItem == null)
        {
            return;
        }
        GameItemSlot preItemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(preItem);
        // A location with no item or no sheet is skipped.
        if (preItemSlot == null || preItemSlot.GetSheet() == null)
        {
            return;
        }
        // Only equipment item types can be placed in this panel.
        if (!ItemTypeSupport.IsEquipment(preItemSlot.GetSheet().m_ItemType))
        {
            return;
        }
        mCurrentEquipInv = preItem;
        if(mCurrentEquipItem != null)
        {
            mCurrentEquipItem.SetInfo(mCurrentEquipInv);
            //发送消息，添加装备超强属性
            SendEnchantOneInfoToServer(mCurrentEquipInv);
        }

        //装备更改，附魂石改变
        PlayerInvManager.CItemFilterParam propFilterParam = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.EnchantStone);
        // The first stone in the bag is chosen automatically. With none, the previous stone and
        // mType remain.
        List<INVENTORY.TInvLocation> allItemInvs = Singleton<PlayerInvManager>.GetInstance().GetSortedList(propFilterParam, TItemAssemble.enBag, null);

        if (allItemInvs != null && allItemInvs.Count > 0)
        {
            mCurrentPropInv = allItemInvs[0];
            //获取附魂石类型
            mType = GetPropLockType(mCurrentPropInv);
        }
    }

    //获取sheet
    private T3Sheets.ItemSheet GetItemSheet(INVENTORY.TInvLocation mCurrentInv)
    {
        // Returns null for a null location or an empty slot. Callers treat null as "nothing to
        // show".
        if(mCurrentInv == null)
        {
            return null;
        }
        GameItemSlot itemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(mCurrentInv);
        if(itemSlot != null)
        {
            return itemSlot.GetSheet();
        }            
        return null;
    }

    //获取附魂石性质
    private SingelEnchantType GetPropLockType(INVENTORY.TInvLocation mCurrentPropInv)
    {
        // Only two exact sheet names are recognized. One maps to Lock, the other to UnLock, and
        // any other stone or missing sheet gives None.
        T3Sheets.ItemSheet itemSheet = GetItemSheet(mCurrentPropInv);
        if(itemSheet != null)
        {
            string sheetName = itemSheet.sheetID.Name;
            //锁定
            if ("s_xl_201.sitem".Equals(sheetName))
            {
                return SingelEnchantType.Lock;
            }
            //解锁
            else if ("s_xl_101.sitem".Equals(sheetName))
            {
                return SingelEnchantType.UnLock;
            }
        }
        return SingelEnchantType.None;
    }
        
    //播放、暂停粒子特效和声音
    private void PlayEffectAndMusic()
    {
        if(mSuccessEffect != null)
        {
            // Stopping first makes a replay start from the beginning even if the effect is still
            // running. The true argument also covers child particle systems.
            mSuccessEffect.Stop(true);
            mSuccessEffect.Play(true);
        }
        if(mSuccessAudio != null)
        {
            // The success sound is restarted in the same way.
            mSuccessAudio.Stop();
            mSuccessAudio.Play();
        }
    }

    //播放特效
    private bool PlayAttributeEffect(GameObject currentEffect)
    {
        // Returns whether an effect object existed. The callers in this class ignore the result.
        if(currentEffect != null)
        {
            currentEffect.SetActive(true);
            return true;
        }
        return false;
    }

    //停止特效
    private bool StopAttributeEffect(GameObject currentEffect)
    {
        if(currentEffect != null)
        {
            // Turning the effect off deactivates the whole GameObject, including any particles
            // under it.
            currentEffect.SetActive(false);
            return true;
        }
        return false;
    }
    #endregion
}
