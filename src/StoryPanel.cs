/*
 * Plays the current story from StoryManager as a two-sided dialog box, with one UIChar for the
 * player and one for an NPC, and only one of them shown at a time. Each dialog comes from
 * StoryManager.GetDialog. It advances when box_next is clicked or after 5 seconds, and a null
 * dialog ends the story. While a story plays, leaving the dungeon or turning on auto battle ends
 * it at once.
 */
using UnityEngine;
using Common;
using FenteDex;


/// <summary>
/// Wraps one speaker slot: a portrait icon added under head, plus rich labels for the name and the
/// words. Every setter skips parts that are missing.
/// </summary>
class UIChar
{
    private GameObject mObj;
    private SimpleIcon mPhoto;
    private ExUIRichLabel mName;
    private ExUIRichLabel mWords;
    
    public UIChar(GameObject obj)
    {
        mObj = obj;
        mPhoto = ObjectCommon.AddChildSimpleIcon(mObj, "head");
        mName = ObjectCommon.GetChildRichLabel(mObj, "l_name");
        mWords = ObjectCommon.GetChildRichLabel(mObj, "l1");
    }

    /// <summary>
    /// Static, so both slots share one builder; its length is reset before each name is formatted.
    /// </summary>
    static StringBuilderEx mStrBuilder = new StringBuilderEx(32);
    public void SetMonster(T3Sheets.NpcSheet npcSheet)
    {
        if(npcSheet == null)
        {
            return;
        }

        if(mName != null)
        {
            mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("<S=TextJuQingNPC>{0}</S>", npcSheet.mShortName());
            mName.text = mStrBuilder.ToString();
        }
        if(mPhoto != null)
        {
            mPhoto.SetIcon(npcSheet.mHalfAtals, npcSheet.mHalfIcon);
        }
    }

    /// <summary>
    /// Does nothing when no user entity exists, leaving the previous name and portrait in place.
    /// </summary>
    public void SetPlayer()
    {
        UserEntity user = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
        if(user == null)
        {
            return;
        }
        if(mName != null)
        {
            mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("<S=TextJuQingUSER>{0}</S>", user.GetShortName());
            mName.text = mStrBuilder.ToString();
        }
        if(mPhoto != null)
        {
            mPhoto.SetIcon(user.GetHalfAtlas(), user.GetHalfIcon());
        }
    }

    public void Say(string content)
    {
        if (mWords != null)
        {
            mWords.text = content;
        }
    }

    public void Perform(bool perform)
    {
        if(mObj != null)
        {
            mObj.SetActive(perform);
        }
    }
}

class StoryPanel : GameUIPanelBase
{
    const float mMaxTime = 5f;
    UIChar mRole;
    UIChar mMonster;
    Dialog mDialog;
    float mBeginTime;
    StringBuilderEx mStrBuilder = new StringBuilderEx(32);



    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(this.gameObject, "Anchor_down/Window");
        GameObject obj = ObjectCommon.GetChild(window, "player");
        mRole = new UIChar(obj);
        obj = ObjectCommon.GetChild(window, "moster");
        mMonster = new UIChar(obj);        

        obj = ObjectCommon.GetChild(window, "box_next");
        if(obj != null)
        {
            UIEventListener evLis = obj.AddComponent<UIEventListener>();
            evLis.onClick = OnNextClicked;
        }
    }

    public override void OnClose()
    {
        // When the calculate or calculate-fail panel is showing, closing changes nothing.
        // Otherwise the equipment suggestion panel hidden by OnShow is reactivated and HideHud is
        // called with the map id.
        if (GameUIManager.instance.IsPanelVisible(Common.WindowID.PCC_Calculate) || GameUIManager.instance.IsPanelVisible(Common.WindowID.PCF_CalculateFail))
        {

        }
        else
        {
            GameUIManager.instance.ActiveUIWindow(Common.WindowID.PES_EquipSuggestion, true);
            FenteDex.Singleton<SceneUiManager>.GetInstance().HideHud(FenteDex.Singleton<GameClient>.GetInstance().MapID.ToString());
        }
    }

    public override void OnRemove()
    {
        mRole = null;
        mMonster = null;
        mDialog = null;
        mBeginTime = 0f;
    }

    public override void OnShow(object showParam = null)
    {
        GameUIManager.instance.ActiveUIWindow(Common.WindowID.PES_EquipSuggestion, false);
        GameUIManager.instance.HideAllActivePanel();
        ShowDialog();
    }

    void OnNextClicked(GameObject obj)
    {
        ShowDialog();
    }

    void ShowDialog()
    {
        // Restarting the timer here makes the 5 second limit count from the latest dialog, whether
        // that dialog came from a click or a timeout.
        mBeginTime = Time.time;
        mDialog = FenteDex.Singleton<StoryManager>.GetInstance().GetDialog();

        if(mDialog == null)
        {
            OnDialogEnd();
        }
        else if(mDialog.mSpeaker == "0")
        {
            mRole.Perform(true);
            mMonster.Perform(false);
            mRole.SetPlayer();
            mRole.Say(mDialog.mContent);
        }
        else
        {
            mRole.Perform(false);
            mMonster.Perform(true);
            mStrBuilder.Length = 0;
            // The speaker value plus ".creature" forms the NPC sheet key, so "12" becomes
            // "12.creature". The AI moves to that NPC before the portrait is set.
            mStrBuilder.AppendFormat("{0}.creature",mDialog.mSpeaker);
            T3Sheets.NpcSheet sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetNpcSheet(mStrBuilder.ToString());
            AIController.GetInstance().MoveToNpc(sheet);
            mMonster.SetMonster(sheet);
            mMonster.Say(mDialog.mContent);
        }
    }

    void OnDialogEnd()
    {
        FenteDex.Singleton<StoryManager>.GetInstance().StoryEnd();
    }

    void Update()
    {
        // These checks run only while the story flag is set, so after StoryEnd the panel stops
        // advancing on its own.
        if(FenteDex.Singleton<StoryManager>.GetInstance().mIsPlayingStory)
        {
            if(!FenteDex.Singleton<DungeonManager>.GetInstance().DungeonPlaying())
            {
                FenteDex.Singleton<StoryManager>.GetInstance().StoryEnd();
                return;
            }
            if(AutoBattleManager.IsAutoBattle)
            {
                FenteDex.Singleton<StoryManager>.GetInstance().StoryEnd();
                return;
            }
            if(Time.time - mBeginTime > mMaxTime)
            {
                ShowDialog();
            }
        }
    }
}
