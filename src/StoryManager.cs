/*
 * Holds stories, each a keyed list of speaker and content pairs, loaded from UTF-8 JSON. A
 * StoryBegin event carrying a story id selects the story, moves the player's AI toward a nearby
 * NPC and opens the PSt_Story window. StoryPanel then pulls one dialog at a time through GetDialog
 * and calls StoryEnd when none are left. StoryEnd closes the window, reactivates the main window
 * and sends a story-end message.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System.Text;
using FenteDex;


class Dialog
{
    /// <summary>
    /// StoryPanel treats "0" as the player; any other value names an NPC sheet.
    /// </summary>
    public string mSpeaker = string.Empty;
    public string mContent = string.Empty;
}

class Story
{
    public string mKey = string.Empty;
    public List<Dialog> mDialogs = new List<Dialog>();

    public void Clear()
    {
        mDialogs.Clear();
    }
}

class StoryManager : FenteDex.Singleton<StoryManager>
{
    public void Init()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.StoryBegin, OnStoryBegin);
        
        Clear();
    }

    public void Free()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.StoryBegin, OnStoryBegin);
        Clear();
    }

    public void Clear()
    {
        for(int i = 0; i < mStories.Count; ++i)
        {
            mStories[i].Clear();
        }
        mStories.Clear();
        mIsPlayingStory = false;
        mPerformingStory = null;
        mDialogIndex = 0;
    }

    public void Load(byte[] storyText)
    {
        if(storyText == null)
        {
            return;
        }
        string text = System.Text.Encoding.UTF8.GetString(storyText);
        mStories = LitJson.JsonMapper.ToObject<List<Story>>(text);
    }


    void OnStoryBegin(ClientEvent eve)
    {
        string storyId = string.Empty;
        eve.GetParameterString(ref storyId, 0);

        UserEntity user = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
        // Without a user entity yet, the begin event is queued again with the same id and a 1f
        // time lapse, so the story retries later instead of being dropped.
        if(user == null)
        {
            ClientEvent clientEvent = FenteDex.RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.StoryBegin);
            if(clientEvent != null)
            {
                clientEvent.SetID(GameEventID.StoryBegin);
                clientEvent.SetTimeLapse(1f);
                clientEvent.AddParameter(storyId);
            }
            return;
        }

        // An unknown id leaves the story not playing and opens no window.
        mPerformingStory = GetStoryById(storyId);
        if(mPerformingStory == null)
        {
            return;
        }
        AIController.GetInstance().MoveToNearNpc();
        mIsPlayingStory = true;
        mDialogIndex = 0;
        GameUIManager.instance.ShowWindow(WindowID.PSt_Story, true);
    }

    void OnTeleport(ClientEvent eve)
    {
        StoryEnd();
    }

    Story GetStoryById(string key)
    {
        int count = mStories.Count;
        for(int i = 0; i < count; ++i)
        {
            if(mStories[i].mKey == key)
            {
                return mStories[i];
            }
        }
        return null;
    }

    public Dialog GetDialog()
    {
        // mDialogIndex is post-incremented, so a story with two dialogs yields the first, then the
        // second, then null on every later call until OnStoryBegin resets the index.
        if(mPerformingStory == null || mPerformingStory.mDialogs.Count == mDialogIndex)
        {
            return null;
        }
        return mPerformingStory.mDialogs[mDialogIndex++];
    }

    public void StoryEnd()
    {
        mIsPlayingStory = false;
        GameUIManager.instance.ShowWindow(WindowID.PSt_Story, false);
        var ui = GameUIManager.instance.GetWindow(WindowID.MainWindow) as UIMainWindowPanel;
        if(ui != null)
        {
            ui.gameObject.SetActive(true);
        }
        T3MsgHandle.MsgBotChat.sendStoryEnd();//播放结束发送消息给服务器
        // Only the story keyed "1" also passes "yaogan" to GuideManager after it ends.
        if(mPerformingStory != null && mPerformingStory.mKey == "1")
        {
            FenteDex.Singleton<GuideManager>.GetInstance().OnReceivedGuidStr("yaogan");
        }
    }

    /// <summary>
    /// Read each frame by StoryPanel to decide whether to advance or abort the story.
    /// </summary>
    public bool mIsPlayingStory = false;
    List<Story> mStories = new List<Story>();

    Story mPerformingStory = null;
    int mDialogIndex = 0;
}
