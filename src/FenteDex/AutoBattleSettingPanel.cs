/*
 * Drives the compact auto-battle control. One button starts or stops auto battle, another toggles
 * the PGJ_GuaJi settings window, and a prompt object is shown while battling. BattleState is the
 * only code here that calls AutoBattleStart or AutoBattleStop, and it updates the label and prompt
 * along with them. A map-change event, subscribed in Awake and removed in OnRemove, decides again
 * whether the panel should be shown under the current auto-battle mode.
 */
using Common;
using T3StringManager;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// 自动战斗小界面
    /// </summary>
    public class AutoBattleSettingPanel : GameUIPanelBase
    {
        #region 成员变量

        private ExUIButton mBattleButton;                           // 开始/停止自动战斗按钮
        private ExUIButton mBattleSetButton;                        // 战斗设定按钮
        /// <summary>
        /// Prompt node under the separate Anchor1/Window root. BattleState shows it after a
        /// successful start and hides it on stop.
        /// </summary>
        private GameObject mPrompt;
        private UILabel mBattleText;                                // 是否自动战斗显示文本

        #endregion

        #region 系统函数

        /// <summary>
        /// Both roots must exist, or nothing is bound and the map-change event is not subscribed.
        /// The label is looked up only when the b1 node exists, and it stays empty until
        /// BattleState sets it.
        /// </summary>
        private void Awake()
        {
            GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window/lv1", false);
            GameObject panel = ObjectCommon.GetChild(gameObject, "Anchor1/Window", false);
            if (window == null || panel == null)
            {
                return;
            }
            GameObject child = ObjectCommon.GetChild(window, "b1", false);
            if (child != null)
            {
                mBattleButton = child.GetComponent<ExUIButton>();
                mBattleText = ObjectCommon.GetChildUILabel(window, "b1/l1");
            }
            if (mBattleButton != null)
            {
                mBattleButton.OnButtonClick = OnBattleButtonClicked;
            }
            if (mBattleText != null)
            {
                mBattleText.text = string.Empty;
            }

            mBattleSetButton = ObjectCommon.GetChildExUIButton(window, "b2");
            if (mBattleSetButton != null)
            {
                mBattleSetButton.OnButtonClick = OnBattleSetButtonClicked;
            }
            mPrompt = ObjectCommon.GetChild(panel, "ss1", false);
            if (mPrompt != null)
            {
                mPrompt.SetActive(false);
            }
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMapCheched, OnShowPrompt);
        }

        public override void OnClose()
        { 
        }

        public override void OnShow(object showParam = null)
        {
            // Under BanBattle the panel hides the PGS_GuajiSetting window instead of syncing.
            // Otherwise the button follows the static IsAutoBattle flag, and when that flag is
            // true BattleState(true) calls AutoBattleStart again.
            if (AutoBattleManager.GetInstance().AutoBattleMode == Common.BattleType.BanBattle)
            {
                GameUIManager.instance.ShowWindow("PGS_GuajiSetting", false);
            }
            else
            {
                if (AutoBattleManager.IsAutoBattle)
                {
                    BattleState(true);
                }
                else
                {
                    BattleState(false);
                }
            }
        }

        public override void OnRemove()
        {
            if (mBattleButton != null)
            {
                mBattleButton.OnButtonClick = null;
                mBattleButton = null;
            }
            if (mBattleSetButton != null)
            {
                mBattleSetButton.OnButtonClick = null;
                mBattleSetButton = null;
            }
            mPrompt = null;
            mBattleText = null;

            // Removes the same handler that Awake registered for the map-change event.
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMapCheched, OnShowPrompt);
        }

        #endregion

        #region 事件处理

        /// <summary>
        /// 设置按钮监听
        /// </summary>
        private void OnBattleSetButtonClicked()
        {
            // Opens PGJ_GuaJi when it is hidden and hides it when it is visible.
            if (!GameUIManager.instance.IsPanelVisible("PGJ_GuaJi"))
            {
                GameUIManager.instance.ShowWindow("PGJ_GuaJi", true);
            }
            else
            {
                GameUIManager.instance.ShowWindow("PGJ_GuaJi", false);
            }
        }

        /// <summary>
        /// 自动战斗按钮监听
        /// </summary>
        private void OnBattleButtonClicked()
        {
            // The new state is the opposite of the manager's static flag, not of what the label
            // shows.
            bool state = !AutoBattleManager.IsAutoBattle;

            BattleState(state);
        }

        /// <summary>
        /// 设置自动战斗状态
        /// </summary>
        /// <param name="isBattle">传入的状态</param>
        private void BattleState(bool isBattle)
        { 
            // Without the label, neither start nor stop is issued.
            if (mBattleText == null)
	        {
                return;
	        }
            if (isBattle)
            {
                bool isAutoBattle = AutoBattleManager.GetInstance().AutoBattleStart();
                // If the manager refuses to start, the label and prompt keep their previous state.
                if (!isAutoBattle)
                {
                    return;
                }
                mBattleText.text = StringManagerParser.instance().GetStaticStringVal("CancelAutoBattleText");
            }
            else
            {
                mBattleText.text = StringManagerParser.instance().GetStaticStringVal("AutoBattleText");
                // The stop call comes after the label switches back to the start text; the prompt
                // is hidden below.
                AutoBattleManager.GetInstance().AutoBattleStop();
            }
            if (mPrompt != null)
            {
                mPrompt.SetActive(isBattle);
            }
        }

        /// <summary>
        /// 地图切换监听
        /// </summary>
        private void OnShowPrompt(ClientEvent eve)
        {
            // If a map change arrives while this panel's object is inactive, the panel is reopened
            // unless auto battle is banned. If the object is active, OnShow syncs it again, or
            // hides it under BanBattle.
            if (!gameObject.activeSelf)
            {
                if (AutoBattleManager.GetInstance().AutoBattleMode != Common.BattleType.BanBattle)
                {
                    GameUIManager.instance.ShowWindow("PGS_GuajiSetting", true);
                }
            }
            else
            {
                OnShow(null);
            }
        }

        #endregion
    }
}
