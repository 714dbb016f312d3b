/*
 * Hides and restores HUD windows and their child nodes per map, using an XML scene config. On each
 * scene-load-end event, OnLoadSceneEnd reactivates nodes listed for the previous map, hides the
 * main window if config applies, and passes the new map to HideHud. HideHud queues panel names in
 * mWindowNameList; CallBackHideAllHud consumes a queued name, deactivates that panel's nodes and
 * shows the main window again. mListInfo is scratch state overwritten by every lookup.
 */
using Assets.Scripts.Logic.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenteDex
{
	internal class SceneUiManager : Singleton<SceneUiManager>
	{
		private const string DEFAULT_KEY = "default";

		/// <summary>
		/// Map id recorded at the end of the previous scene load, so the next load can restore that
		/// map's hidden nodes.
		/// </summary>
		public string lastMapId;

		public List<string> mWindowNameList = new List<string>();

		public List<Panel> mListInfo = new List<Panel>();

		public List<Scene> mAllSceneInfo = new List<Scene>();

		public SceneUiManager()
		{
			RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GELoadSceneEnd, new ClientEventManager.VoidDelegate(this.OnLoadSceneEnd));
		}

		public void Free()
		{
			RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GELoadSceneEnd, new ClientEventManager.VoidDelegate(this.OnLoadSceneEnd));
			this.Clear();
		}

		public void Clear()
		{
			this.mWindowNameList.Clear();
			this.mListInfo.Clear();
			if (this.mAllSceneInfo != null) this.mAllSceneInfo.Clear();
		}

		public void LoadSceneUIConfig(string xmlText)
		{
			// Replaces the whole config; callers check mAllSceneInfo for null before any lookup,
			// since getPanelInfo does not.
			this.mAllSceneInfo = GenericXmlSerializer.ReadFromXmlString<List<Scene>>(xmlText);
		}

		/// <summary>
		/// Linear scan returning the panel list of the first scene whose id list contains Id, or
		/// null; if two scenes list the same id, the earlier one wins.
		/// </summary>
		public List<Panel> getPanelInfo(string Id)
		{
			for (int i = 0; i < this.mAllSceneInfo.Count; i++)
			{
				for (int j = 0; j < this.mAllSceneInfo[i].mSceneIdDescList.Count; j++)
				{
					if (Id == this.mAllSceneInfo[i].mSceneIdDescList[j].mSceneId)
					{
						return this.mAllSceneInfo[i].mPanelList;
					}
				}
			}
			return null;
		}

		public void OnLoadSceneEnd(ClientEvent eve)
		{
			string mapId = Singleton<GameClient>.GetInstance().MapID.ToString();
			// A different previous map had its nodes hidden, so they are reactivated before the
			// new map's nodes are hidden; on first load or the same map only the hiding runs.
			if (!string.IsNullOrEmpty(this.lastMapId) && this.lastMapId != mapId && mapId != null)
			{
				this.ShowLastHideHud(this.lastMapId);
				// The main window is hidden only when config applies; CallBackHideAllHud shows it
				// again after hiding nodes.
				if (this.HasPanelInfo(mapId)) this.HideAllHud();
				this.HideHud(mapId);
			}
			else if (mapId != null)
			{
				if (this.HasPanelInfo(mapId)) this.HideAllHud();
				this.HideHud(mapId);
			}
			this.lastMapId = mapId;
			// Shows the combat prompt once when its pending flag is set and the player is in the
			// safe zone, then clears the flag.
			if (Singleton<BattleScoreUpManager>.GetInstance().GetShowState() && Singleton<GuideExManager>.GetInstance().isInSafeZone())
			{
				GameUIManager.instance.ShowWindow("PCR_CombatPrompt", true, null, null);
				Singleton<BattleScoreUpManager>.GetInstance().SetShowState(false);
			}
		}

		public void ShowLastHideHud(string mapId)
		{
			if (this.mAllSceneInfo == null)
			{
				return;
			}
			// Uses the same default fallback as HideHud, so the nodes restored are the set that
			// was hidden for this map.
			this.mListInfo = this.getPanelInfo(mapId);
			if (this.mListInfo == null)
			{
				this.mListInfo = this.getPanelInfo("default");
				if (this.mListInfo == null)
				{
					Debug.LogError("default key not find!!!");
					return;
				}
			}
			for (int i = 0; i < this.mListInfo.Count; i++)
			{
				if (this.mListInfo[i].mNodeObjList != null)
				{
					GameUIPanelBase window = GameUIManager.instance.GetWindow(this.mListInfo[i].mPanelName);
					for (int j = 0; j < this.mListInfo[i].mNodeObjList.Count; j++)
					{
						if (this.mListInfo[i].mNodeObjList[j] != null && window != null)
						{
							GameObject child = ObjectCommon.GetChild(window.gameObject, this.mListInfo[i].mNodeObjList[j].mNodeObj, false);
							if (child != null)
							{
								child.SetActive(true);
							}
						}
					}
				}
			}
		}

		public void HideHud(string mapId)
		{
			if (this.mAllSceneInfo == null)
			{
				return;
			}
			this.mListInfo = this.getPanelInfo(mapId);
			if (this.mListInfo == null)
			{
				this.mListInfo = this.getPanelInfo("default");
				if (this.mListInfo == null)
				{
					Debug.LogError("default key not find!!!");
					return;
				}
			}
			for (int i = 0; i < this.mListInfo.Count; i++)
			{
				// Queued before the window check so CallBackHideAllHud accepts the name whether it
				// runs here or later.
				if (!this.mWindowNameList.Contains(this.mListInfo[i].mPanelName))
				{
					this.mWindowNameList.Add(this.mListInfo[i].mPanelName);
				}
				if (GameUIManager.instance.GetWindow(this.mListInfo[i].mPanelName) != null)
				{
					this.CallBackHideAllHud(this.mListInfo[i].mPanelName, true);
				}
				else
				{
					// The window is not open yet: it is opened and its name stays queued until
					// CallBackHideAllHud receives it.
					GameUIManager.instance.ShowWindow(this.mListInfo[i].mPanelName, true, null, null);
				}
			}
		}

		public void HideAllHud()
		{
			GameUIManager.instance.ShowMainWindow(false);
		}

		private bool HasPanelInfo(string mapId)
		{
			// Mirrors the fallback in HideHud: true when either the map's own entry or the default
			// entry exists.
			return this.mAllSceneInfo != null && (this.getPanelInfo(mapId) != null || this.getPanelInfo(DEFAULT_KEY) != null);
		}

		public void CallBackHideAllHud(string name, bool isShow)
		{
			// Names not queued are ignored, and removing the name means each queued entry is
			// processed once.
			if (!this.mWindowNameList.Contains(name))
			{
				return;
			}
			this.mWindowNameList.Remove(name);
			// In login, character select or no state, four HUD windows are hidden instead and no
			// nodes are touched.
			if (Singleton<GameStateManager>.GetInstance().GetCurrentStateType() == GameStateType.ELogin || Singleton<GameStateManager>.GetInstance().GetCurrentStateType() == GameStateType.EChrSelect || Singleton<GameStateManager>.GetInstance().GetCurrentStateType() == GameStateType.ENone)
			{
				GameUIManager.instance.ShowWindow("MainWindow", false, null, null);
				GameUIManager.instance.ShowWindow("PFT_FubenStatistics", false, null, null);
				GameUIManager.instance.ShowWindow("PCR_CombatPrompt", false, null, null);
				GameUIManager.instance.ShowWindow("PRI_Resurrection", false, null, null);
				return;
			}
			// Uses the client's current map id, not the map id passed to HideHud.
			string currentMapId = Singleton<GameClient>.GetInstance().MapID.ToString();
			if (this.mAllSceneInfo == null)
			{
				return;
			}
			this.mListInfo = this.getPanelInfo(currentMapId);
			if (this.mListInfo == null)
			{
				this.mListInfo = this.getPanelInfo("default");
				if (this.mListInfo == null)
				{
					Debug.LogError("default key not find!!!");
					return;
				}
			}
			for (int i = 0; i < this.mListInfo.Count; i++)
			{
				if (this.mListInfo[i].mNodeObjList != null && !(this.mListInfo[i].mPanelName != name))
				{
					if (isShow)
					{
						GameUIManager.instance.ShowWindow(name, true, null, null);
					}
					for (int j = 0; j < this.mListInfo[i].mNodeObjList.Count; j++)
					{
						if (this.mListInfo[i].mNodeObjList[j] != null)
						{
							GameUIPanelBase window = GameUIManager.instance.GetWindow(this.mListInfo[i].mPanelName);
							if (window != null)
							{
								GameObject child = ObjectCommon.GetChild(window.gameObject, this.mListInfo[i].mNodeObjList[j].mNodeObj, false);
								if (child != null)
								{
									child.SetActive(false);
								}
							}
							else
							{
								Debug.LogWarning("mListInfo[j].mPanelName is null" + this.mListInfo[i].mPanelName);
							}
						}
					}
				}
			}
			GameUIManager.instance.ShowWindow("MainWindow", true, null, null);
		}
	}
}
