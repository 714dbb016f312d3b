/*
 * Keeps the list of story guides read from UTF-8 XML, finds one by key and remembers it as the
 * current guide when opening the PSG_StoryGuide window, where UIStoryGuidePanel reads its dialogs
 * and links. Init and Free register and remove the handlers for two guide events, and both also
 * empty the list and the current guide.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using Common;
using Assets.Scripts.Logic.Utility;

public class StoryGuideManager : FenteDex.Singleton<StoryGuideManager>
{
    /// <summary>
    /// 剧情指南
    /// </summary>
    public class StoryGuide
    {
        /// <summary>
        /// Matched with == against the string form of a StoryGuideKey.
        /// </summary>
        public string mKey = null;
        public List<string> mDialogs = new List<string>();
        /// <summary>
        /// Each entry is comma-separated text, an event ID followed by its parameters, fired when
        /// the guide panel is clicked past its last dialog.
        /// </summary>
        public List<LinkInfo> mLinkList = new List<LinkInfo>();
    }

    public void Init()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.StoryGuideBegin, OnStoryGuideBegin);

        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGuideAddStoryGuide, OnStoryGuideFollow);
        Clear();
    }

    public void Free()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.StoryGuideBegin, OnStoryGuideBegin);
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGuideAddStoryGuide, OnStoryGuideFollow);
        Clear();
    }

    public void Clear()
    {
        mStoryGuides.Clear();
        mCurrentStoryGuide = null;
    }

    public void Load(byte[] storyGuideText)
    {
        if (storyGuideText == null)
        {
            return;
        }
        string text = System.Text.Encoding.UTF8.GetString(storyGuideText);
        // The whole list is replaced, so loading again drops any guides read earlier.
        mStoryGuides = GenericXmlSerializer.ReadFromXmlString<List<StoryGuide>>(text);
    }

    void OnStoryGuideBegin(ClientEvent eve)
    {

    }

    void OnStoryGuideFollow(ClientEvent eve)
    {

    }

    public StoryGuide GetStoryGuideById(string key)
    {
        int count = mStoryGuides.Count;
        for (int i = 0; i < count; ++i)
        {
            // Linear search: the first guide with an equal key wins, and a missing key gives null.
            if (mStoryGuides[i].mKey == key)
            {
                return mStoryGuides[i];
            }
        }
        return null;
    }

    public StoryGuide GetCurrentStoryGuide()
    {
        return mCurrentStoryGuide;
    }

    /// <summary>
    /// 显示剧情引导界面
    /// </summary>
    public void ShowStoryGuideWindow(StoryGuideKey key)
    {
        // The current guide is overwritten even when the lookup fails, so a failed call leaves it
        // null and opens no window.
        mCurrentStoryGuide = GetStoryGuideById(key.ToString());
        if (mCurrentStoryGuide == null)
        {
            return;
        }
        GameUIManager.instance.ShowWindow(WindowID.PSG_StoryGuide, true);
    }

    public void StoryGuideEnd()
    {
        GameUIManager.instance.ShowWindow(string.Empty, false);
    }

    List<StoryGuide> mStoryGuides = new List<StoryGuide>();

    StoryGuide mCurrentStoryGuide;
}
