/*
 * Parses the map table into a dictionary keyed by map id and answers music, dungeon and safe-land
 * queries from it, with defaults for unknown ids. Only one scene load is held at a time. Each new
 * load first releases the previous one through CloseSceneLoad and clears mSceneLoaded, and the
 * callback of a map load sets the flag again and posts the load-end events.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Common;

namespace FenteDex
{
    /// <summary>
    /// Loads the login scenes and the scene of each map. The maps come from the map table
    /// (mapidtoscenename: &lt;map id="" scene="" music="" dungeon="" safeland="0|1"/&gt;).
    /// </summary>
    public class SceneManager : Singleton<SceneManager>
    {
        /// <summary>
        /// One row of the map table; the dungeon string is empty for a map that is not a dungeon.
        /// </summary>
        private class MapInfo
        {
            public string Scene;
            public string Music;
            public string Dungeon;
            public bool SafeLand;
        }

        /// <summary>
        /// Keyed by map id; filled only by LoadMapid.
        /// </summary>
        private Dictionary<ushort, MapInfo> mMaps = new Dictionary<ushort, MapInfo>();

        /// <summary>
        /// The load in progress or the last finished load; null after CloseSceneLoad.
        /// </summary>
        public SceneEx mScene;
        /// <summary>
        /// Stays false from the start of a load until OnSceneLoaded runs for a map load. Login
        /// loads never set it to true here.
        /// </summary>
        public bool mSceneLoaded;

        public void Init()
        {
            CloseSceneLoad();
            mSceneLoaded = false;
        }

        /// <summary>
        /// Replaces the whole table. A repeated id keeps the last row. A missing or non-numeric id
        /// makes ushort.Parse throw, and the method returns true whenever it finishes.
        /// </summary>
        public bool LoadMapid(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            mMaps.Clear();
            foreach (XmlElement map in doc.GetElementsByTagName("map"))
            {
                MapInfo info = new MapInfo();
                info.Scene = map.GetAttribute("scene");
                info.Music = map.GetAttribute("music");
                info.Dungeon = map.GetAttribute("dungeon");
                // Only the exact text "1" counts as safe land; "0", an empty value or "true" all
                // give false.
                info.SafeLand = map.GetAttribute("safeland") == "1";
                mMaps[ushort.Parse(map.GetAttribute("id"))] = info;
            }
            return true;
        }

        private MapInfo GetMap(ushort mapId)
        {
            MapInfo info;
            // Returns null for an id missing from the table, so the callers below fall back to an
            // empty string or false.
            return mMaps.TryGetValue(mapId, out info) ? info : null;
        }

        public string GetSceneMusic(ushort mapId)
        {
            MapInfo info = GetMap(mapId);
            return info == null ? string.Empty : info.Music;
        }

        public string GetDungeonSheet(ushort mapId)
        {
            MapInfo info = GetMap(mapId);
            return info == null ? string.Empty : info.Dungeon;
        }

        public bool IsInSafeLand(ushort mapId)
        {
            MapInfo info = GetMap(mapId);
            return info != null && info.SafeLand;
        }

        /// <summary>
        /// Loads a login scene; showLoading shows the scene loading window meanwhile.
        /// </summary>
        public SceneEx LoadLoginScene(string sceneName, SceneEx.LoadComplete onComplete, bool showLoading = false)
        {
            // Releases the previous load first, so two scenes are never held at once.
            CloseSceneLoad();
            if (showLoading)
            {
                GameUIManager.instance.ShowWindow("PLS_LoadScene", true);
            }
            mSceneLoaded = false;
            // Login scenes are loaded with map id 0.
            mScene = SceneEx.Load(sceneName, 0, onComplete);
            return mScene;
        }

        public void CloseSceneLoad()
        {
            if (mScene != null)
            {
                mScene.Release();
                mScene = null;
            }
        }

        /// <summary>
        /// Loads the scene of a map; when it is in, the entities are built and GELoadSceneEnd and
        /// GELoadAllObjEnd are raised.
        /// </summary>
        public void LoadScene(ushort mapId)
        {
            // An id missing from the table is used as the scene name itself, so map 1005 loads the
            // scene "1005".
            MapInfo info = GetMap(mapId);
            CloseSceneLoad();
            mSceneLoaded = false;
            mScene = SceneEx.Load(info == null ? mapId.ToString() : info.Scene, mapId, OnSceneLoaded);
        }

        /// <summary>
        /// GELoadAllObjEnd tells (parameter 0) whether the map is a dungeon.
        /// </summary>
        private void OnSceneLoaded()
        {
            // Set before the entities are built, so anything run by EngineBuildAll already sees
            // the scene as loaded.
            mSceneLoaded = true;
            Singleton<EntityManager>.GetInstance().EngineBuildAll();
            Singleton<EntityManager>.GetInstance().ShowTeleportEntity();
            ClientEventManager events = RealSingleton<ClientEventManager>.GetInstance();
            // Only one of the two load-end events is posted; HardWareQuality.mSplitSceneLoaded
            // picks which.
            events.AddEvent(HardWareQuality.mSplitSceneLoaded ? GameEventID.GELoadSceneEnd2 : GameEventID.GELoadSceneEnd);
            ClientEvent allObjEnd = events.AddEvent(GameEventID.GELoadAllObjEnd);
            if (allObjEnd != null)
            {
                // Looks up SceneEx.mCurScendId and not the requested mapId. A non-empty dungeon
                // attribute gives true, and an empty one or an unknown map gives false.
                allObjEnd.AddParameter(!string.IsNullOrEmpty(GetDungeonSheet(SceneEx.mCurScendId)));
            }
        }
    }
}
