using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the text configs of the bundled config asset by name: the data lists ("config",
/// "sheets", the language package), the audio and music path maps and the scene configs.
/// </summary>
public class ResourceConfigManager
{
    static ResourceConfigManager mInstance = new ResourceConfigManager();
    public static ResourceConfigManager instance { get { return mInstance; } }

    public bool mConfigLoaded = false;
    Dictionary<string, TextFileHolder> mConfigs = new Dictionary<string, TextFileHolder>();

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        mConfigs.Clear();
        mConfigLoaded = false;
    }

    /// <summary>
    /// Takes every TextFileHolder of the asset; false when the asset holds none.
    /// </summary>
    public bool LoadAllConfig(AssetEx asset)
    {
        if (asset == null)
        {
            return false;
        }
        Object[] objs = asset.LoadAll();
        if (objs == null)
        {
            return false;
        }
        for (int i = 0; i < objs.Length; i++)
        {
            TextFileHolder holder = objs[i] as TextFileHolder;
            if (holder != null)
            {
                mConfigs[holder.name] = holder;
            }
        }
        mConfigLoaded = mConfigs.Count > 0;
        return mConfigLoaded;
    }

    public TextFileHolder GetConfig(string name)
    {
        TextFileHolder holder = null;
        if (name != null)
        {
            mConfigs.TryGetValue(name, out holder);
        }
        return holder;
    }
}
