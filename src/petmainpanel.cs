/*
 * Hosts the pet window's seven tab panels. Awake finds each child panel under "Anchor/Window",
 * deactivates it, attaches its panel component and records each tab's starting position. OnShow
 * presses the tab named in the show arguments (by default the main-pet tab), subscribes to two
 * events, repacks the visible tabs and sends three info requests. OnClose copies the active weapon
 * id into the manager's selection and unsubscribes. A GEOpenPetPlayPanel event presses the Play
 * tab.
 */
using Common;
using UnityEngine;
using System.Collections.Generic;
using FenteDex;

internal class PetMainPanel : GameUIPanelBase
{
    /// <summary>
    /// Values double as indices into mTabs and mDefaultPos, and ETabCount sizes both arrays; OnShow
    /// parses these names from a string, for example "EPlay".
    /// </summary>
    public enum ETabType
    {
        EMainPet,
        EDeputyPet,
        ELevelUp,
        EAdvance,
        ECallPet,
        EPetItem,
        EPlay,
        ETabCount,
    }
    private ExUITab[] mTabs = new ExUITab[(uint)ETabType.ETabCount];
    /// <summary>
    /// Filled once in Awake; InitTabStatus uses these as ordered slots, not as each tab's own
    /// position.
    /// </summary>
    private Vector3[] mDefaultPos = new Vector3[(uint)ETabType.ETabCount];

    void Awake()
    {
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (null == anchor)
        {
            Debug.LogError("can't find win obj in PetMainWindow");
            return;
        }
        //订阅关闭按钮事件
        ExUIButton btnQuit = ObjectCommon.GetChildExUIButton(anchor, "lv0/back1/b_close");
        if (null != btnQuit)
        {
            btnQuit.OnButtonClick = OnButtonQuitClicked;
        }

        GameObject obj = ObjectCommon.GetChild(anchor, "zhuchong", false);
        if (obj != null)
        {
            // The panel is deactivated before AddComponent, so the added component's Awake and
            // OnEnable run only when the object is activated later.
            obj.SetActive(false);
            obj.AddComponent(typeof(PetInfoPanel));
        }

        obj = ObjectCommon.GetChild(anchor, "fuchong", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetFormationPanel));
        }

        obj = ObjectCommon.GetChild(anchor, "shengji", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetUpGradePanel));
        }

        obj = ObjectCommon.GetChild(anchor, "jinjie", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetAdvancePanel));
        }

        obj = ObjectCommon.GetChild(anchor, "zhaohuan", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetCallPanel));
        }

        obj = ObjectCommon.GetChild(anchor, "fenjie", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetResolvePanel));
        }

        obj = ObjectCommon.GetChild(anchor, "wanshua", false);
        if (obj != null)
        {
            obj.SetActive(false);
            obj.AddComponent(typeof(PetPlayPanel));
        }

        mTabs[(uint)ETabType.EMainPet] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_zhuchong");
        mTabs[(uint)ETabType.EDeputyPet] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_fuchong");
        mTabs[(uint)ETabType.ELevelUp] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_shengji");
        mTabs[(uint)ETabType.EAdvance] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_jinjie");
        mTabs[(uint)ETabType.ECallPet] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_zhaohuan");
        mTabs[(uint)ETabType.EPetItem] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_fenjie");
        mTabs[(uint)ETabType.EPlay] = ObjectCommon.GetChildExUITab(anchor, "lv1/t_wanshua");

        for (uint i = 0; i < (uint)ETabType.ETabCount; ++i)
        {
            if (mTabs[i] == null)
            {
                continue;
            }

            // Tabs that were not found keep a zero vector, but InitTabStatus skips them.
            mDefaultPos[i] = mTabs[i].transform.localPosition;
        }

    }

    public override void OnShow(object showParam = null)
    {
        ETabType tType = ETabType.EMainPet;
        List<string> args = GameUIManager.instance.GetShowArgs("PPe_Pet") as List<string>;
        if (args != null && args.Count > 0)
        {
            try
            {
                // A name that fails to parse is logged and leaves tType at EMainPet.
                tType = (ETabType)System.Enum.Parse(typeof(ETabType), args[0]);
            }
            catch (System.Exception ex)
            {
                DebugLog.LogException(ex.Message);
            }
            // The arguments are removed once read, so the next show without arguments opens the
            // main-pet tab.
            GameUIManager.instance.RemoveShowArgs("PPe_Pet");
        }

        ExUITab tTab = mTabs[(int)tType];
        // Presses the tab only if it is active and not already pressed.
        if (tTab != null && tTab.gameObject.activeSelf && tTab.pressed == false)
        {
            tTab.pressed = true;
        }

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEWindowStateChange, OnWindowStateChange);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOpenPetPlayPanel, OnPlayClicked);

        InitTabStatus();

        T3MsgHandle.MsgMagicWeapon.SendRequestFormationInfo();
        T3MsgHandle.MsgMagicWeapon.SendRequestCallPetInfo();
        T3MsgHandle.MsgMagicWeapon.SendRequestDebrisInfo();
    }

    public override void OnClose()
    {
        // Copies the active weapon id into mSelcetMWId when the window closes.
        FenteDex.Singleton<MagicWeaponManager>.GetInstance().mSelcetMWId = FenteDex.Singleton<MagicWeaponManager>.GetInstance().GetActiveMagicWeaponId();

        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEWindowStateChange, OnWindowStateChange);
        FenteDex.RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOpenPetPlayPanel, OnPlayClicked);
    }

    /// <summary>
    /// Raised by PetInfoPanel's house button.
    /// </summary>
    private void OnPlayClicked(ClientEvent eve)
    {
        if (mTabs != null)
        {
            mTabs[(int)ETabType.EPlay].pressed = true;
        }
    }

    public override void OnRemove()
    {
        for (uint i = 0; i < (uint)ETabType.ETabCount; ++i)
        {
            // Drops the tab references when the panel is removed.
            mTabs[i] = null;
        }
    }

    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PPe_Pet", false);
    }

    private void OnWindowStateChange(ClientEvent evt)
    {
    }

    /// <summary>
    /// Packs the visible tabs together: j counts the tabs placed so far, and each shown tab takes
    /// the default position of slot j. For example, if the deputy tab is hidden, the level-up tab
    /// moves to slot 1. Missing tabs also take no slot.
    /// </summary>
    private void InitTabStatus()
    {
        for (int i = 0, j = 0; i < (int)ETabType.ETabCount && j < (int)ETabType.ETabCount; ++i)
        {

            if (mTabs[i] == null)
            {
                continue; 
            }

            // The deputy tab is shown only while UIController reports Window.TabDeputy as opened.
            if (i == (int)ETabType.EDeputyPet && !FenteDex.Singleton<UIController>.GetInstance().IsWindowOpened(Window.TabDeputy))
            {
                mTabs[i].gameObject.SetActive(false);
                continue;
            }

            if (i == (int)ETabType.EDeputyPet)
            {
                mTabs[i].gameObject.SetActive(true);
            }

            mTabs[i].transform.localPosition = mDefaultPos[j];
            j++;
        }
    }
}
