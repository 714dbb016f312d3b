/*
 * Edits auto-battle preferences (target search range, potion use and buying, revive location,
 * HP/MP percentage) in a settings window. Each show copies the current values from the
 * AutoBattleManager singleton into the controls. The user then edits them locally, and only the
 * confirm button writes them back, saves them and applies the search mode. Edits made without
 * confirming are lost, because the next show reloads the controls from the manager. The two
 * target-search checkboxes act as a pair, and so do the two revive checkboxes: unchecking the only
 * checked box of a pair checks it again.
 */
using Common;
using FenteDex;
using T3StringManager;
using UnityEngine;


/// <summary>
/// 自动战斗设定（自动战斗独立出来显示用）
/// </summary>
public class AutoBattlePanel : GameUIPanelBase
{
    #region 成员变量

    /// <summary>
    /// Upper clamp for the HP/MP percentage typed into the input; larger values are cut to 99.
    /// </summary>
    private const int Max_Percent = 99;
    private ExUIButton mQuitButton;
    private ExUICheckbox mScopeFindTarget;                // 范围内寻找目标
    private ExUICheckbox mAllFindTarget;                  // 地图内寻找目标
    private ExUICheckbox mAutoTakeMedicine;               // 自动使用药水
    private ExUICheckbox mAutoBuyMedicine;                // 自动购买药水
    private ExUICheckbox mRevivePointRevive;              // 复活点原地复活
    private ExUICheckbox mNowPointRevive;                 // 当前点原地复活
    private ExUIButton mConfirmButton;                    // 确定按钮
    private UIInput mInput;                               // HP/MP百分比输入框
    /// <summary>
    /// Working copy of the HP/MP percentage. SetSetting loads it, OnHpMpInputChanged edits it, and
    /// only OnConfirm writes it to MedicationValue.
    /// </summary>
    private int percent;

    #endregion


    #region 系统函数

    /// <summary>
    /// Looks up each control by its path under Anchor/Window and attaches handlers. If the window
    /// node is missing, nothing is bound and every control field stays null. Checkboxes start
    /// unchecked here and get their real values from SetSetting when the panel is shown.
    /// </summary>
    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (window == null)
        {
            return;
        }
        mQuitButton = ObjectCommon.GetChildExUIButton(window, "lv1/b2");
        if (mQuitButton != null)
        {
            mQuitButton.OnButtonClick = OnButtonQuitClicked;
        }

        mConfirmButton = ObjectCommon.GetChildExUIButton(window, "lv0/b1");
        if (mConfirmButton != null)
        {
            mConfirmButton.OnButtonClick = OnConfirm;
        }

        mScopeFindTarget = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t1/z1/ro1");
        if (mScopeFindTarget != null)
        {
            mScopeFindTarget.onClickEvent = OnScopeFindTargetClicked;
            mScopeFindTarget.isChecked = false;
        }

        mAllFindTarget = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t1/z2/ro1");
        if (mAllFindTarget != null)
        {
            mAllFindTarget.onClickEvent = OnAllFindTargetClicked;
            mAllFindTarget.isChecked = false;
        }

        // The two medicine checkboxes get no click handler, so each toggles on its own without
        // affecting the other.
        mAutoTakeMedicine = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t3/z1/ro1");
        if (mAutoTakeMedicine != null)
        {
            mAutoTakeMedicine.isChecked = false;
        }

        mAutoBuyMedicine = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t3/z2/ro1");
        if (mAutoBuyMedicine != null)
        {
            mAutoBuyMedicine.isChecked = false;
        }

        mRevivePointRevive = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t2/z1/ro1");
        if (mRevivePointRevive != null)
        {
            mRevivePointRevive.onClickEvent = OnRevivePointReviveClicked;
            mRevivePointRevive.isChecked = false;
        }

        mNowPointRevive = ObjectCommon.GetChildComponent<ExUICheckbox>(window, "t2/z2/ro1");
        if (mNowPointRevive != null)
        {
            mNowPointRevive.onClickEvent = OnNowPointReviveClicked;
            mNowPointRevive.isChecked = false;
        }

        mInput = ObjectCommon.GetChildComponent<UIInput>(window, "t3/z1/Input/ss1");
        if (mInput != null)
        {
            // EventDelegate.Add appends OnHpMpInputChanged to the input's change list rather than
            // replacing existing entries.
            EventDelegate.Add(mInput.onChange, OnHpMpInputChanged);
        }
    }

    public override void OnClose()
    {
        
    }

    /// <summary>
    /// 显示界面
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        SetSetting();
    }

    /// <summary>
    /// 自动更新界面显示数据
    /// </summary>
    private void SetSetting()
    {
        // Runs on every show and overwrites any unconfirmed edits with the values the manager
        // currently stores.
        mScopeFindTarget.isChecked = AutoBattleManager.GetInstance().ScopeFindTarget;
        mAllFindTarget.isChecked = AutoBattleManager.GetInstance().AllFindTarget;
        mAutoTakeMedicine.isChecked = AutoBattleManager.GetInstance().AutoTakeMedicine;
        mAutoBuyMedicine.isChecked = AutoBattleManager.GetInstance().AutoBuyMedicine;
        mRevivePointRevive.isChecked = AutoBattleManager.GetInstance().RevivePointRevive;
        mNowPointRevive.isChecked = AutoBattleManager.GetInstance().NowPointRevive;
        percent = AutoBattleManager.GetInstance().MedicationValue;
        if (mInput != null)
        {
            mInput.text = percent.ToString();
        }
    }

    /// <summary>
    /// Drops the control references and resets the working percentage to 0.
    /// </summary>
    public override void OnRemove()
    {
        mQuitButton = null;
        mScopeFindTarget = null;
        mAllFindTarget = null;
        mAutoTakeMedicine = null;
        mAutoBuyMedicine = null;
        mRevivePointRevive = null;
        mNowPointRevive = null;
        mConfirmButton = null;
        mInput = null;
        percent = 0;
    }

    /// <summary>
    /// 范围内寻找目标监听
    /// </summary>
    private void OnScopeFindTargetClicked()
    {
        // Works with OnAllFindTargetClicked so the two search modes act like radio buttons. When
        // this box reads checked, the other is cleared. When it reads unchecked and the other is
        // also clear, it is checked again, so clicking the only checked box leaves it checked.
        if (mAllFindTarget == null || mScopeFindTarget == null)
        {
            return;
        }
        if (mScopeFindTarget.isChecked )
        {
            mAllFindTarget.isChecked = false;
        }
        else
        {
            if (!mAllFindTarget.isChecked)
            {
                mScopeFindTarget.isChecked = true;
            }
        }
    }

    /// <summary>
    /// 地图内寻找目标监听
    /// </summary>
    private void OnAllFindTargetClicked()
    {
        if (mAllFindTarget == null || mScopeFindTarget == null)
        {
            return;
        }
        // Same rule as OnScopeFindTargetClicked, with the two boxes swapped.
        if (mAllFindTarget.isChecked)
        {
            mScopeFindTarget.isChecked = false;
        }
        else
        {
            if (!mScopeFindTarget.isChecked)
            {
                mAllFindTarget.isChecked = true;
            }
        }
    }

    /// <summary>
    /// 复活点复活监听
    /// </summary>
    private void OnRevivePointReviveClicked()
    {
        if (mNowPointRevive == null || mRevivePointRevive == null)
        {
            return;
        }
        // Same radio-style rule as the search pair, applied to the two revive options.
        if (mRevivePointRevive.isChecked)
        {
            mNowPointRevive.isChecked = false;
        }
        else
        {
            if (!mNowPointRevive.isChecked)
            {
                mRevivePointRevive.isChecked = true;
            }
        }
    }

    /// <summary>
    /// 当前点复活监听
    /// </summary>
    private void OnNowPointReviveClicked()
    {
        if (mNowPointRevive == null || mRevivePointRevive == null)
        {
            return;
        }
        // Mirror of OnRevivePointReviveClicked.
        if (mNowPointRevive.isChecked)
        {
            mRevivePointRevive.isChecked = false;
        }
        else
        {
            if (!mRevivePointRevive.isChecked)
            {
                mNowPointRevive.isChecked = true;
            }
        }
    }

    /// <summary>
    /// HP/MP百分比输入监听
    /// </summary>
    private void OnHpMpInputChanged()
    {
        // On failure TryParse writes 0 into percent, so the stored MedicationValue is restored and
        // the input text is reset. Text such as abc, or a number beyond int range such as
        // 99999999999, fails and shows a localized prompt. Input of 150 parses and is then clamped
        // to 99; 0 is kept as typed.
        bool isNumber = int.TryParse(UIInput.current.value, out percent);
        if (!isNumber)
        {
            percent = AutoBattleManager.GetInstance().MedicationValue;
            mInput.text = percent.ToString();
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("input_1to99_Number"));
            return;
        }

        if (percent > Max_Percent)
        {
            percent = Max_Percent;
        }

        // Writes the value back so the input shows the clamped number, e.g. 150 is displayed as
        // 99.
        mInput.text = percent.ToString();
    }

    /// <summary>
    /// 退出自动战斗设定监听
    /// </summary>
    private void OnButtonQuitClicked()
    {
        // Hides the window registered as PGJ_GuaJi; the settings button in AutoBattleSettingPanel
        // toggles the same window name.
        GameUIManager.instance.ShowWindow("PGJ_GuaJi", false);
    }

    /// <summary>
    /// 确定按下监听
    /// </summary>
    private void OnConfirm()
    {
        // The window is hidden first. The checkbox states and percent are then read, copied into
        // the manager and persisted with SaveSetting.
        OnButtonQuitClicked();
        AutoBattleManager.GetInstance().ScopeFindTarget = mScopeFindTarget.isChecked;
        AutoBattleManager.GetInstance().AllFindTarget = mAllFindTarget.isChecked;
        AutoBattleManager.GetInstance().AutoTakeMedicine = mAutoTakeMedicine.isChecked;
        AutoBattleManager.GetInstance().AutoBuyMedicine = mAutoBuyMedicine.isChecked;
        AutoBattleManager.GetInstance().RevivePointRevive = mRevivePointRevive.isChecked;
        AutoBattleManager.GetInstance().NowPointRevive = mNowPointRevive.isChecked;
        AutoBattleManager.GetInstance().MedicationValue = percent;
        AutoBattleManager.GetInstance().SaveSetting();

        // Range search takes priority when checked. If neither search box is checked,
        // SetBattleSetting is not called and the manager's previous battle type stays.
        if (mScopeFindTarget.isChecked)
        {
            AutoBattleManager.GetInstance().SetBattleSetting(BattleType.ScopeBattle);
        }
        else if (mAllFindTarget.isChecked)
        {
            AutoBattleManager.GetInstance().SetBattleSetting(BattleType.EntireMapBattle);
        }
        
        RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(StringManagerParser.instance().GetStaticStringVal("BattleSettingConfirm"));
    }

    #endregion
}
