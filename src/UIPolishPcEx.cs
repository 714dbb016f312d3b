/*
 * Hosts the equipment crafting panel, whose seven tabs each open a separate sub-window for one
 * operation, such as vitalize, enchant, evaluate, compose, disintegrate, forge or legacy. Awake
 * binds each tab's GameObject to a Window id and a click handler, hides tabs whose function is not
 * opened and packs the visible tabs into left-to-right slots. OnShow reads optional show arguments
 * to pick the starting tab. Tab clicks load a sub-window on demand, then ResetPanelUI hides every
 * cached sub-panel and displays only the selected one. Window-state events toggle and repack tabs
 * while the panel lives, and OnRemove unregisters that listener.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using INVENTORY;
using Common;

/// <summary>
/// 装备打造界面
/// </summary>
class UIPolishPcEx : GameUIPanelBase
{
    //UI缓存
    GameObject[] mObjArray = new GameObject[(int)PolishViewType.Count];
    Vector3[] mDefaultPos = new Vector3[(int)PolishViewType.Count];
    Window[] mMap = new Window[(int)PolishViewType.Count];
    ExUIButton mCloseButton;
    private ExUITab mVatilizeTab;
    private ExUITab mEnchantTab;
    private ExUITab mEvaluateTab;
    private ExUITab mDisintegrateTab;
    private ExUITab mForgeTab;
    private ExUITab mComposeTab;
    private ExUITab mLegacyTab;

    /// <summary>
    /// Sub-panel controllers stay null until OnPanelAssetLoaded fetches them after a tab first
    /// loads its window; each null check in this class means "not loaded yet".
    /// </summary>
    EnchantInvPC enchantInv;
    VitalizeInvPc vitalizeInv;
    EvaluateInvPc evaluateInv;
    DisintegrateEquipPanel disintegrateInv;
    UICompose combineInv;
    SingleEnchantInvPC singleEnchantInv;
    LegacyInvPc legacyInv;

    /// <summary>
    /// Static, so the last selected view survives closing and reopening the panel; Count means
    /// "nothing chosen yet" and makes GetDefaultView fall back to the first visible tab.
    /// </summary>
    private static PolishViewType viewType = PolishViewType.Count;
    private static PolishUIPreItemUnit mUIPolishItemUnit = null;
   
    /// <summary>
    /// Lazily creates one shared pre-selected item holder and returns that same instance on every
    /// later call, so PushPreItem and the sub-panels see the same data.
    /// </summary>
    public static PolishUIPreItemUnit GetNewPrePolishUnit()
    {
        if(UIPolishPcEx.mUIPolishItemUnit == null)
        {
            UIPolishPcEx.mUIPolishItemUnit = new PolishUIPreItemUnit();
        }
        return UIPolishPcEx.mUIPolishItemUnit;
    }

    /// <summary>
    /// 静态实例
    /// </summary>
    private static UIPolishPcEx mInstance;
    public static UIPolishPcEx Instance
    {
        get { return mInstance; }
    }
    
    #region unity event
    void Awake()
    {
        // Set before any early return, so Instance is available even when the anchor child is
        // missing and none of the tabs get wired.
        mInstance = this;
        GameObject goAnchor = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        if (goAnchor == null)
            return;
        mCloseButton = ObjectCommon.GetChildExUIButton(goAnchor, "b1");
        if (mCloseButton != null)
            mCloseButton.OnButtonClick = OnClickCloseButton;

        // Each of the seven blocks below fills the same index in mObjArray and mMap and hooks the
        // tab's click; a missing tab child leaves a null entry that FlushAllTab, UpdatePos and
        // GetDefaultView skip.
        mObjArray[(int)PolishViewType.Vitalize] = ObjectCommon.GetChild(goAnchor, "process/t_equippolish");
        mMap[(int)PolishViewType.Vitalize] = Window.Zhuling;
        mVatilizeTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_equippolish");
        if (mVatilizeTab != null)
        {
            mVatilizeTab.OnClickHandler += OnVitalizeTabClicked;
        }
        mObjArray[(int)PolishViewType.Enchant] = ObjectCommon.GetChild(goAnchor, "process/t_xilian");
        mMap[(int)PolishViewType.Enchant] = Window.Xilian;
        mEnchantTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_xilian");
        if (mEnchantTab != null)
        {
            mEnchantTab.OnClickHandler += OnEnchantTabClicked;
        }
        mObjArray[(int)PolishViewType.Evalute] = ObjectCommon.GetChild(goAnchor, "process/t_jianding");
        mMap[(int)PolishViewType.Evalute] = Window.JianDing;
        mEvaluateTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_jianding");
        if (mEvaluateTab != null)
        {
            mEvaluateTab.OnClickHandler += OnEvaluteTabClicked;
        }
        mObjArray[(int)PolishViewType.Combine] = ObjectCommon.GetChild(goAnchor, "process/t_compose");
        mMap[(int)PolishViewType.Combine] = Window.HeCheng;
        mComposeTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_compose");
        if (mComposeTab != null)
        {
            mComposeTab.OnClickHandler += OnComposeTabClicked;
        }
        mObjArray[(int)PolishViewType.Disintegrate] = ObjectCommon.GetChild(goAnchor, "process/t_lianhua");
        mMap[(int)PolishViewType.Disintegrate] = Window.FenJie;
        mDisintegrateTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_lianhua");
        if (mDisintegrateTab != null)
        {
            mDisintegrateTab.OnClickHandler += OnDisintegrateTabClicked;
        }
        mObjArray[(int)PolishViewType.Forge] = ObjectCommon.GetChild(goAnchor, "process/t_duanzao");
        mMap[(int)PolishViewType.Forge] = Window.DuanZao;
        mForgeTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_duanzao");
        if (mForgeTab != null)
        {
            mForgeTab.OnClickHandler += OnForgeClicked;
        }
        mObjArray[(int)PolishViewType.Legacy] = ObjectCommon.GetChild(goAnchor, "process/t_jicheng");
        mMap[(int)PolishViewType.Legacy] = Window.JiCheng;
        mLegacyTab = ObjectCommon.GetChildExUITab(goAnchor, "process/t_jicheng");
        if (mLegacyTab != null)
        {
            mLegacyTab.OnClickHandler += OnLegacyClicked;
        }
        // Must run after all tabs are cached: it sets visibility from opened state and records
        // each tab's original localPosition as a slot in mDefaultPos.
        FlushAllTab();
        //保持相对顺序
        for (int j = (int)PolishViewType.Legacy; j > 1; j--)
        {
            for (int i = 0; i < j; i++)
            {
                Vector3 v1 = this.mDefaultPos[i];
                Vector3 v2 = this.mDefaultPos[i + 1];
                if (v1.x > v2.x)
                {
                    this.mDefaultPos[i] = v2;
                    this.mDefaultPos[i + 1] = v1;
                }
            }
        }
        // Packs the visible tabs into the first slots; for example, if only tabs 0, 2 and 5 are
        // open they take slots 0, 1 and 2, leaving no gaps.
        this.UpdatePos();
        // Listens for function open/close changes so tab visibility updates while the panel
        // exists; OnRemove unregisters it.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEWindowStateChange, new ClientEventManager.VoidDelegate(this.OnWindowStateChange));
    }

    /// <summary>
    /// Finds bag items with the given sheet name and stores one location in the shared pre-item
    /// unit so a sub-panel can start with it selected.
    /// </summary>
    private void PushPreItem(string itemSheetName)
    {
        List<TInvLocation> itemLsit = new List<TInvLocation>();
        int itemLstCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemSheetName, ref itemLsit, TItemAssemble.enBag);
        // No matching item in the bag: the shared unit is left unchanged.
        if (itemLstCount == 0)
        {
            return;
        }

        TInvLocation findLocation = null;
        // Stops at the first location whose slot exists and is not empty; if none qualifies,
        // findLocation keeps the last location examined and that one is stored.
        for (int itemIndex = 0; itemIndex < itemLsit.Count; itemIndex++)
        {
            findLocation = itemLsit[itemIndex];
            GameItemSlot gameItemSlot = Singleton<PlayerInvManager>.GetInstance().GetItem(findLocation);
            if (gameItemSlot == null)
            {
                continue;
            }
            if (gameItemSlot.Empty())
            {
                continue;
            }
            break;
        }
        UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(findLocation, PolishViewType.Count);
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        // Show args, when present, are a list of strings: element 0 is the view index "0"–"6" read
        // by ParaseArg, and element 1 an item sheet name for PushPreItem.
        List<string> showParams = GameUIManager.instance.GetShowArgs("PEP_EquipPolish") as List<string>;
        if(showParams == null || showParams.Count < 1)
        {
            // No args: reuse the static viewType from a previous show, or the first visible tab if
            // none was chosen.
            viewType = GetDefaultView();
        }
        else
        {
            if(!ParaseArg(showParams, ref viewType))
            {
                viewType = GetDefaultView();
            }
            if(showParams.Count >= 2)
            {
                string itemSheetName = showParams[1];
                this.PushPreItem(itemSheetName);

            }
            // Args are consumed once so a later reopen without new args does not replay them.
            GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
        }
        // Each case first checks that the function behind the tab is opened; if not, it shows the
        // FUNC_NOTOPEN message, hides this panel and returns before ResetPanelUI. Otherwise it
        // marks the matching tab as pressed.
        switch(viewType)
        {
            case PolishViewType.Disintegrate:
                { 
                    if(!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.FenJie))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowDisintegrate();
                    break;
                }
            case PolishViewType.Enchant:
                {
                    if (!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.Xilian))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowEnchant();
                    break;
                }
            case PolishViewType.Evalute:
                {
                    if (!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.JianDing))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowEvaluate();
                    break;
                }
            case PolishViewType.Vitalize:
                {
                    if (!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.Zhuling))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowVitalize();
                    break;
                }
            case PolishViewType.Combine:
                {
                    if(!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.HeCheng))
                    { 
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowCompose();
                    break;
                }
            case PolishViewType.Forge:
                {
                    if (!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.DuanZao))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowForge();
                }
                break;
            case PolishViewType.Legacy:
                {
                    if (!Singleton<UIController>.GetInstance().IsWindowOpened(Common.Window.JiCheng))
                    {
                        RSingleton<Common.MessageCodeMgr>.GetInstance().ShowMessage("FUNC_NOTOPEN");
                        BtnCloseClicked();
                        GameUIManager.instance.RemoveShowArgs("PEP_EquipPolish");
                        return;
                    }
                    ShowLegacy();
                    break;
                }
            default:
                // Reached when viewType is Count, for example when GetDefaultView found no visible
                // tab.
                ShowVitalize();
                break;
        }
        // Hides all loaded sub-panels and displays the one for viewType; if its sub-panel is not
        // loaded yet, nothing is displayed here.
        ResetPanelUI();
    }

    /// <summary>
    /// Every sub-panel is handled: loaded ones get their own hide call, and the others have their
    /// window closed by name, since they may have been requested and not yet cached.
    /// </summary>
    public override void OnClose()
    {
        if(this.vitalizeInv != null)
        { 
            this.vitalizeInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PES_EquipStrengthen");
        }
        if (this.enchantInv != null)
        {
            this.enchantInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEB_EquipBaptize");
        }
        if (this.evaluateInv != null)
        {
            this.evaluateInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEA_EquipAppraisal");
        }
        if (this.combineInv != null)
        {
            this.combineInv.OnHidding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEC_EquipCompose");
        }
        if (this.disintegrateInv != null)
        {
            this.disintegrateInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PES_EquipSplit");
        }
        if (this.singleEnchantInv != null)
        {
            this.singleEnchantInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PSB_SingleBaptize");
        }
        if (this.legacyInv != null)
        {
            this.legacyInv.OnHidding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEI_EquipInherit");
        }
    }

    /// <summary>
    /// Unregisters the window-state listener with a new delegate for the same method, then drops
    /// all cached references. The static viewType and shared pre-item unit are not reset here.
    /// </summary>
    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEWindowStateChange, new ClientEventManager.VoidDelegate(this.OnWindowStateChange));
        this.mObjArray = null;
        this.mDefaultPos = null;
        this.mVatilizeTab = null;
        this.mEnchantTab = null;
        this.mEvaluateTab = null;
        this.mDisintegrateTab = null;
        this.mComposeTab = null;
        this.mForgeTab = null;
        this.mLegacyTab = null;
        this.vitalizeInv = null;
        this.enchantInv = null;
        this.evaluateInv = null;
        this.disintegrateInv = null;
        this.combineInv = null;
        this.singleEnchantInv = null;
        this.legacyInv = null;
    }
    #endregion
	
    #region event

    /// <summary>
    /// Each tab handler stores its view first, so whichever path runs next (load callback or
    /// ResetPanelUI) displays this view. The first click starts loading the sub-window, and later
    /// clicks only switch.
    /// </summary>
    void OnVitalizeTabClicked()
	{
        viewType = PolishViewType.Vitalize;
        if(this.vitalizeInv == null)
        {
            GameUIManager.instance.ShowWindow("PES_EquipStrengthen", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	void OnEnchantTabClicked()
	{
        viewType = PolishViewType.Enchant;
        if (this.enchantInv == null)
        {
            GameUIManager.instance.ShowWindow("PEB_EquipBaptize", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	void OnEvaluteTabClicked()
	{
        viewType = PolishViewType.Evalute;
        if (this.evaluateInv == null)
        {
            GameUIManager.instance.ShowWindow("PEA_EquipAppraisal", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	void OnComposeTabClicked()
	{
        viewType = PolishViewType.Combine;
        if (this.combineInv == null)
        {
            GameUIManager.instance.ShowWindow("PEC_EquipCompose", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	void OnDisintegrateTabClicked()
	{
        viewType = PolishViewType.Disintegrate;
        if (this.disintegrateInv == null)
        {
            GameUIManager.instance.ShowWindow("PES_EquipSplit", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	/// <summary>
	/// The forge tab is backed by the single-enchant controller and the PSB_SingleBaptize window,
	/// not a dedicated forge panel.
	/// </summary>
	void OnForgeClicked()
	{
        viewType = PolishViewType.Forge;
        if (this.singleEnchantInv == null)
        {
            GameUIManager.instance.ShowWindow("PSB_SingleBaptize", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

	void OnLegacyClicked()
	{
        viewType = PolishViewType.Legacy;
        if(this.legacyInv == null)
        {
            GameUIManager.instance.ShowWindow("PEI_EquipInherit", true, OnPanelAssetLoaded);
        }
        else
        {
            ResetPanelUI();
        }
	}

    /// <summary>
    /// Passing false to ShowWindow hides this panel; OnShow uses this path when the requested
    /// function is not opened.
    /// </summary>
    void BtnCloseClicked()
	{
        GameUIManager.instance.ShowWindow("PEP_EquipPolish", false);
    }

	void OnClickCloseButton()
	{
        GameUIManager.instance.ShowWindow("PEP_EquipPolish", false);
    }

    /// <summary>
    /// Runs after any sub-window finishes loading and refreshes all seven references, so panels
    /// loaded earlier stay cached. It then switches the display to the current viewType.
    /// </summary>
    void OnPanelAssetLoaded(AssetCollectDepEx assetCollectDep)
    {
        this.vitalizeInv = GameUIManager.instance.GetWindow<VitalizeInvPc>("PES_EquipStrengthen");
        this.enchantInv = GameUIManager.instance.GetWindow<EnchantInvPC>("PEB_EquipBaptize");
        this.evaluateInv = GameUIManager.instance.GetWindow<EvaluateInvPc>("PEA_EquipAppraisal");
        this.disintegrateInv = GameUIManager.instance.GetWindow<DisintegrateEquipPanel>("PES_EquipSplit");
        this.combineInv = GameUIManager.instance.GetWindow<UICompose>("PEC_EquipCompose");
        this.singleEnchantInv = GameUIManager.instance.GetWindow<SingleEnchantInvPC>("PSB_SingleBaptize");
        this.legacyInv = GameUIManager.instance.GetWindow<LegacyInvPc>("PEI_EquipInherit");
        ResetPanelUI();
    }

    void OnWindowStateChange(ClientEvent eve)
    {
        // WindowCount is the fallback when the event carries no Window parameter, so no tab
        // matches and nothing changes.
        Window newValue = Window.WindowCount;
        eve.GetParameter<Window>(ref newValue, 0);
        for(int i = 0; i < (int)PolishViewType.Count; i++)
        {
            // Only the first tab mapped to the changed window is toggled; positions are then
            // repacked so visible tabs stay contiguous.
            if(mMap[i] == newValue)
            {
                mObjArray[i].SetActive(Singleton<UIController>.GetInstance().IsWindowOpened(newValue));
                UpdatePos();
                break;
            }
        }
    }

    /// <summary>
    /// Sets each cached tab's visibility from its opened state and snapshots its scene position as
    /// a slot. Awake calls it once and then reorders those slots.
    /// </summary>
    void FlushAllTab()
    {
        for(int i = 0; i < (int)PolishViewType.Count; i++)
        {
            if (mObjArray[i] == null)
                continue;
            bool bOpen = Singleton<UIController>.GetInstance().IsWindowOpened(mMap[i]);
            mObjArray[i].SetActive(bOpen);
            mDefaultPos[i] = mObjArray[i].transform.localPosition;
        }
    }
    /// <summary>
    /// Hides every sub-panel before showing one, so at most one sub-panel is displayed at a time.
    /// Unloaded ones are closed by window name instead.
    /// </summary>
    void ResetPanelUI()
    {
        if(this.vitalizeInv != null)
        { 
            this.vitalizeInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PES_EquipStrengthen");
        }
        if (this.enchantInv != null)
        {
            this.enchantInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEB_EquipBaptize");
        }
        if (this.evaluateInv != null)
        {
            this.evaluateInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEA_EquipAppraisal");
        }
        if (this.disintegrateInv != null)
        {
            this.disintegrateInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PES_EquipSplit");
        }
        if (this.combineInv != null)
        {
            this.combineInv.OnHidding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEC_EquipCompose");
        }
        if (this.singleEnchantInv != null)
        {
            this.singleEnchantInv.OnHiding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PSB_SingleBaptize");
        }
        if (this.legacyInv != null)
        {
            this.legacyInv.OnHidding();
        }
        else
        {
            GameUIManager.instance.CloseWindow("PEI_EquipInherit");
        }
        // When this panel itself is inactive, sub-panels stay hidden; nothing is displayed.
        if (!gameObject.activeSelf)
            return;
        switch (viewType)
        {
            case PolishViewType.Vitalize:
                if (this.vitalizeInv != null)
                {
                    this.vitalizeInv.OnDisplaying();
                }
                break;
            case PolishViewType.Enchant:
                if (this.enchantInv != null)
                {
                    this.enchantInv.OnDisplaying();
                }
                break;
            case PolishViewType.Evalute:
                if (this.evaluateInv != null)
                {
                    this.evaluateInv.OnDisplaying();
                }
                break;
            case PolishViewType.Combine:
                if (this.combineInv != null)
                {
                    this.combineInv.OnDisplaying();
                }
                break;
            case PolishViewType.Disintegrate:
                if (this.disintegrateInv != null)
                {
                    this.disintegrateInv.OnDisplaying();
                }
                break;
            case PolishViewType.Forge:
                if (this.singleEnchantInv != null)
                {
                    this.singleEnchantInv.OnDisplaying();
                }
                break;
            case PolishViewType.Legacy:
                if (this.legacyInv != null)
                {
                    this.legacyInv.OnDisplaying();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Assigns slots in ascending tab index only to active tabs, so with tabs 1 and 3 hidden, tab 2
    /// gets slot 1 and tab 4 gets slot 2.
    /// </summary>
    void UpdatePos()
    {
        int index = 0;
        for(int i = 0; i < (int)PolishViewType.Count;i++)
        {
            if(mObjArray[i] == null)
                continue;
            if (mObjArray[i].activeSelf)
            {
                mObjArray[i].transform.localPosition = mDefaultPos[index];
                index++;
            }
        }
    }
    /// <summary>
    /// Keeps a previously selected view. Otherwise it returns the lowest index whose tab is active,
    /// or Count if none is, which OnShow's switch sends to its default branch.
    /// </summary>
    PolishViewType GetDefaultView()
    {
        if(viewType != PolishViewType.Count)
            return viewType;
        PolishViewType result = PolishViewType.Count;
        for(int i = 0; i < mObjArray.Length; i++)
        {
            if(mObjArray[i] == null)
                continue;
            bool bActive = mObjArray[i].activeSelf;

            if (!bActive)
                continue;
            result = (PolishViewType)i;

            break;
        }
        return result;
    }
    #endregion

    /// <summary>
    /// Returns false only for a null or empty list. The switch writes the static viewType field,
    /// which OnShow also passes by ref, so the selection lands there either way. Any unrecognized
    /// first element selects Vitalize.
    /// </summary>
    private bool ParaseArg(List<string> args, ref PolishViewType type)
    {
        if (args == null)
        { 
            return false;         
        }
        if(args.Count < 1)
        {
            return false;
        }
        string s0 = args[0];
        switch(s0)
        {
            case "0":
                viewType = PolishViewType.Vitalize;
                break;
            case "1":
                viewType = PolishViewType.Enchant;
                break;
            case "2":
                viewType = PolishViewType.Evalute;
                break;
            case "3":
                viewType = PolishViewType.Combine;
                break;
            case "4":
                viewType = PolishViewType.Disintegrate;
                break;
            case "5":
                viewType = PolishViewType.Forge;
                break;
            case "6":
                viewType = PolishViewType.Legacy;
                break;
            default:
                viewType = PolishViewType.Vitalize;
                break;
        }
        return true;
    }

    /// <summary>
    /// Each Show* method only sets its tab's pressed state and does nothing if the tab was not
    /// found in Awake.
    /// </summary>
    public void ShowVitalize()
    {
        if (mVatilizeTab != null)
        {
            mVatilizeTab.pressed = true;
        }
    }

    public void ShowEnchant()
    {
        if (mEnchantTab != null)
        {
            mEnchantTab.pressed = true;
        }
    }

    public void ShowEvaluate()
    {
        if (mEvaluateTab != null)
        {
            mEvaluateTab.pressed = true;
        }
    }

    public void ShowDisintegrate()
    {
        if (mDisintegrateTab != null)
        {
            mDisintegrateTab.pressed = true;
        }
    }

    public void ShowForge()
    {
        if (mForgeTab != null)
        {
            mForgeTab.pressed = true;
        }
    }

    public void ShowCompose()
    {
        if (mComposeTab != null)
        {
            mComposeTab.pressed = true;
        }
    }
    
    public void ShowLegacy()
    {
        if (mLegacyTab != null)
        {
            mLegacyTab.pressed = true;
        }
    }
}
