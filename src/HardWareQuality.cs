using UnityEngine;

/// <summary>
/// The quality level the client runs at, 0 (high) to 3 (very low). The level the user chooses is
/// kept in PlayerPrefs and takes effect at the next SetQualityAll (entering the world).
/// </summary>
public static class HardWareQuality
{
    public class QualityInfo
    {
        public int mHeadBarCount;
        public int mBubbleChatCount;
    }

    private const string LevelKey = "T3.QUALITY";
    private const string HideFxKey = "T3.HIDEFX";
    private const int VeryLowLevel = 3;

    /// <summary>
    /// Whether scenes load in two parts (GELoadSceneEnd2 ends them).
    /// </summary>
    public static bool mSplitSceneLoaded = false;

    private static int msLevel = PlayerPrefs.GetInt(LevelKey, 0);

    /// <summary>
    /// What each quality level shows at once, 0 (high) to 3 (very low): the texts floating over
    /// heads and the monsters' chat bubbles.
    /// </summary>
    private static readonly QualityInfo[] msInfos =
    {
        new QualityInfo { mHeadBarCount = 10, mBubbleChatCount = 2 },
        new QualityInfo { mHeadBarCount = 8, mBubbleChatCount = 2 },
        new QualityInfo { mHeadBarCount = 5, mBubbleChatCount = 1 },
        new QualityInfo { mHeadBarCount = 3, mBubbleChatCount = 1 },
    };

    public static int GetQualityLevel()
    {
        return msLevel;
    }

    public static int GetWillLevel()
    {
        return PlayerPrefs.GetInt(LevelKey, msLevel);
    }

    public static int GetMaxQuality()
    {
        return 0;
    }

    public static void SetQualityLevel(int level)
    {
        PlayerPrefs.SetInt(LevelKey, Mathf.Clamp(level, GetMaxQuality(), VeryLowLevel));
        PlayerPrefs.Save();
    }

    public static void SetQualityAll()
    {
        msLevel = GetWillLevel();
    }

    /// <summary>
    /// GM "quality N": the level N at once.
    /// </summary>
    public static void SetForceLevel(string level)
    {
        int value;
        if (int.TryParse(level.Trim(), out value))
        {
            SetQualityLevel(value);
            SetQualityAll();
        }
    }

    public static bool IsLowQuality()
    {
        return msLevel == VeryLowLevel - 1;
    }

    public static bool IsVeryLowQuality()
    {
        return msLevel == VeryLowLevel;
    }

    /// <summary>
    /// The limits of the quality level the client runs at.
    /// </summary>
    public static QualityInfo GetQualityInfo()
    {
        return msInfos[msLevel];
    }

    public static bool GetHideFX()
    {
        return PlayerPrefs.GetInt(HideFxKey, 0) != 0;
    }

    public static void SetParticleFxQuality(bool hide)
    {
        PlayerPrefs.SetInt(HideFxKey, hide ? 1 : 0);
        PlayerPrefs.Save();
    }
}
