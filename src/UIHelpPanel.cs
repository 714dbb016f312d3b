/*
 * Wires the question-mark and leave buttons of three alternative layouts (the default window, the
 * PvP anchor and the pet-house anchor) to the same two handlers, skipping any the prefab lacks.
 * The question mark requests the PAb_About window through a GEShowWindow event. Leaving asks for
 * confirmation through AffrimManager first. After confirmation, a Meet dungeon opens the
 * group-calculation window instead of leaving, while other dungeon types leave directly.
 */
using System;
using UnityEngine;
using FenteDex;
using T3StringManager;
using Common;

    public class UIHelpPanel : GameUIPanelBase {

        private GameObject mWindow;

        void Awake() {
            mWindow = ObjectCommon.GetChild(this.gameObject, "Anchor/Window");

            // The default layout's paths are relative to mWindow. The PvP and pet-house paths
            // below start from the panel's own gameObject.
            ExUIButton questionMarkButton = ObjectCommon.GetChildExUIButton(mWindow, "it7/b1");
            if (questionMarkButton != null) {
                questionMarkButton.OnButtonClick = OnQuestionMarkButtonClick;
            }

            ExUIButton leaveDunButton = ObjectCommon.GetChildExUIButton(mWindow, "it8/b1");
            if (leaveDunButton != null) {
                leaveDunButton.OnButtonClick = OnLeaveDunClick;
            }

            ExUIButton pvpQuestionMarkButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor_pvp/Window/it7/b1");
            if (pvpQuestionMarkButton != null) {
                pvpQuestionMarkButton.OnButtonClick = OnQuestionMarkButtonClick;
            }

            ExUIButton pvpLeaveDunButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor_pvp/Window/it8/b1");
            if (pvpLeaveDunButton != null) {
                pvpLeaveDunButton.OnButtonClick = OnLeaveDunClick;
            }

			ExUIButton petHouseQuestionMarkButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor_pethouse/Window/it7/b1");
			if (petHouseQuestionMarkButton != null) {
                petHouseQuestionMarkButton.OnButtonClick = OnQuestionMarkButtonClick;
            }

			ExUIButton petHouseLeaveDunButton = ObjectCommon.GetChildExUIButton(gameObject, "Anchor_pethouse/Window/it8/b1");
			if (petHouseLeaveDunButton != null) {
                petHouseLeaveDunButton.OnButtonClick = OnLeaveDunClick;
            }
        }

        public override void OnClose() {

        }

        /// <summary>
        /// Only drops the window reference; Awake registers no events, so nothing else is released
        /// here.
        /// </summary>
        public override void OnRemove() {
            mWindow = null;
        }

        public override void OnShow(System.Object showParam = null) {

        }


        void OnDungeonRunChanged(ClientEvent eve) {

        }

        void OnQuestionMarkButtonClick() {

            ClientEvent evnt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (null != evnt) {
                evnt.SetID(GameEventID.GEShowWindow);
                evnt.AddParameter("PAb_About");
            }
        }

        /// <summary>
        /// Only the warning string differs by dungeon type. Both cases confirm with LeaveDun and
        /// pass null as the third argument.
        /// </summary>
        void OnLeaveDunClick() {
			if (Singleton<DungeonManager>.GetInstance().GetDunType() == TDungeonType.Meet) {
				AffrimManager.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("Leave_Meet_Dungeon"), LeaveDun, null);
			} else {
                AffrimManager.GetInstance().ShowAffrimWindow(StringManagerParser.instance().GetStaticStringVal("DungeonLeave"), LeaveDun, null);
			}
        }
		
		/// <summary>
		/// The dungeon type is checked again at confirm time. For Meet, PGC_GroupCalculate is shown
		/// only if it is not already visible, after HideDungeonActivePanel is called with the same
		/// name, and the dungeon itself is not left here.
		/// </summary>
		void LeaveDun() {
			if (Singleton<DungeonManager>.GetInstance().GetDunType() == TDungeonType.Meet) {
				if (!GameUIManager.instance.IsPanelVisible("PGC_GroupCalculate")) {
					GameUIManager.instance.HideDungeonActivePanel("PGC_GroupCalculate");
					GameUIManager.instance.ShowWindow("PGC_GroupCalculate");
				}
			} else {
                Singleton<DungeonManager>.GetInstance().LeaveDungeon();
            }
		}
    }
