using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's resources: windows (Resources/&lt;window&gt;, the window's prefab), atlases and fonts
/// (Resources/Atlas/&lt;name&gt;, Resources/&lt;font&gt;; atlases counted per sprite that uses them)
/// and the rich-text symbols (symbol name to atlas sprites, from the ui_symbol config).
/// </summary>
public class UIResourceManager
{
    public class SpriteSet
    {
        public string mAtlas;
        public string mSprite;

        public SpriteSet(string atlas, string sprite)
        {
            mAtlas = atlas;
            mSprite = sprite;
        }
    }

    private static UIResourceManager mInst = new UIResourceManager();
    public static UIResourceManager instance { get { return mInst; } }

    /// <summary>Weight of UI removed since the last unload; past the threshold unused assets go.</summary>
    public static int mNeedUnloadResouce = 0;

    public Dictionary<string, List<SpriteSet>> mSpriteMap = new Dictionary<string, List<SpriteSet>>();
    private Dictionary<string, AssetCollectDepEx> mWindows = new Dictionary<string, AssetCollectDepEx>();
    private Dictionary<string, UIAtlas> mAtlases = new Dictionary<string, UIAtlas>();
    private Dictionary<string, int> mAtlasCount = new Dictionary<string, int>();
    private Dictionary<string, Component> mResources = new Dictionary<string, Component>();

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        foreach (AssetCollectDepEx dep in mWindows.Values)
            dep.Clear();
        mWindows.Clear();
        mAtlases.Clear();
        mAtlasCount.Clear();
        mResources.Clear();
        mSpriteMap.Clear();
    }

    /// <summary>Lines "symbol atlas sprite"; a symbol on several lines has several sprites.</summary>
    public void InitSprite(string text)
    {
        foreach (string line in text.Split('\n'))
        {
            string[] p = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length < 3 || p[0].StartsWith("#"))
                continue;
            List<SpriteSet> sets;
            if (!mSpriteMap.TryGetValue(p[0], out sets))
                mSpriteMap[p[0]] = sets = new List<SpriteSet>();
            sets.Add(new SpriteSet(p[1], p[2]));
        }
    }

    public bool ExistPanel(string name)
    {
        return Resources.Load(name) != null;
    }

    /// <summary>
    /// Loads the window's prefab; then the window is made (or, resOnly, the existing window whose
    /// resources were released is shown again) before fun runs.
    /// </summary>
    public AssetCollectDepEx DownLoadWindow(string name, AssetCollectDepEx.AssetCollectDepComplete fun, bool resOnly)
    {
        AssetCollectDepEx dep = AssetManager.instance.GetCollectDepAsset(name, AssetEx.AssetType.AssetType_Resources, null, delegate (AssetCollectDepEx d)
        {
            if (resOnly)
                GameUIManager.instance.RefurbishWindow(name);
            else
                GameUIManager.instance.InstantiateWindow(d.GetAsset(), name);
        }, AssetPRI.DownloadPRI_Plain);
        if (fun != null)
            dep.mLoadedCompleteHandler += fun;
        RemoveLoadWindow(name);
        mWindows[name] = dep;
        return dep;
    }

    public void RemoveLoadWindow(string name)
    {
        AssetCollectDepEx dep;
        if (mWindows.TryGetValue(name, out dep))
        {
            dep.RemoveQuickly = true;
            dep.Clear();
            mWindows.Remove(name);
        }
    }

    public void TryUnloadUIResouceAndGC(bool force)
    {
        int threshold = xyjClient.Setting.UnLoadUI != null ? xyjClient.Setting.UnLoadUI.UnLoadResouceThreshod : 50;
        if (!force && mNeedUnloadResouce < threshold)
            return;
        mNeedUnloadResouce = 0;
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    public T GetResource<T>(string name) where T : Component
    {
        Component c;
        if (!mResources.TryGetValue(name, out c))
        {
            GameObject go = Resources.Load(name) as GameObject;
            c = go == null ? null : go.GetComponent<T>();
            mResources[name] = c;
        }
        return c as T;
    }

    /// <summary>The atlas of that name, counted once for the sprite that takes it.</summary>
    public UIAtlas GetAtlasResource(string atlasName, UISprite sprite, AssetCollectDepEx.AssetCollectDepComplete loaded)
    {
        if (string.IsNullOrEmpty(atlasName))
            return null;
        UIAtlas atlas;
        if (!mAtlases.TryGetValue(atlasName, out atlas))
        {
            GameObject go = Resources.Load("Atlas/" + atlasName) as GameObject;
            atlas = go == null ? null : go.GetComponent<UIAtlas>();
            if (atlas == null)
                return null;
            mAtlases[atlasName] = atlas;
        }
        if (sprite != null)
        {
            int n;
            mAtlasCount.TryGetValue(atlasName, out n);
            mAtlasCount[atlasName] = n + 1;
        }
        return atlas;
    }

    public void ReduceAtlasCount(UISprite sprite, string atlasName)
    {
        int n;
        if (mAtlasCount.TryGetValue(atlasName, out n))
            mAtlasCount[atlasName] = Math.Max(0, n - 1);
    }

    /// <summary>On return to login the atlases no sprite uses are let go.</summary>
    public void ReturnLoginClearAtlas()
    {
        foreach (string name in new List<string>(mAtlases.Keys))
        {
            int n;
            mAtlasCount.TryGetValue(name, out n);
            if (n <= 0)
            {
                mAtlases.Remove(name);
                mAtlasCount.Remove(name);
            }
        }
    }
}
