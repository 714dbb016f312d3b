/*
 * Pops up the rewards held by RewardTipsManager, one rich-label row per reward up to
 * MaxRewardTipsCount, with a particle effect and a sound. It closes itself when RewardTipsShowTime
 * runs out or the background is clicked. The manager calls back through ChangeRewardTips when its
 * list changes. If Update has flagged that RewardTipsReplayTime has passed, the callback restarts
 * the effect, sound and timer; otherwise it only refreshes the rows. Closing clears the manager's
 * list and stops the sound and effect.
 */
using UnityEngine;
using FenteDex;
using System.Text;

public class UIRewardTips : GameUIPanelBase
{
    GameObject mWindow;

    ExUIRichLabel[] mRewardLabels;
    GameObject[] mRewardObj;

    ParticleSystem mEffect;

    AudioSource mAudio;

    /// <summary>
    /// Starts at two seconds, but SetData replaces it with RewardTipsShowTime each time the panel
    /// is shown.
    /// </summary>
    float mTotalTime = 2f;

    float mReplayEffectTime = 0;

    /// <summary>
    /// Set once the timer has run out, so Update asks to close the window only once per showing.
    /// </summary>
    bool mIsPanelClose = false;

    StringBuilder mStringBuilder = new StringBuilder();

    void Awake()
    {
        mRewardLabels = new ExUIRichLabel[xyjClient.Setting.MaxRewardTipsCount];
        mRewardObj = new GameObject[xyjClient.Setting.MaxRewardTipsCount];

        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");

        mAudio = ObjectCommon.GetChildComponent<AudioSource>(mWindow, "music/fbfinish");
        mEffect = ObjectCommon.GetChildComponent<ParticleSystem>(mWindow, "effect/u_award_02");


        // Row i maps to children lv{i+1} and lv{i+1}/rl1, e.g. index 0 uses lv1 and lv1/rl1.
        for (int i = 0; i < xyjClient.Setting.MaxRewardTipsCount; i++)
        {
            mStringBuilder.Length = 0;
            mStringBuilder.AppendFormat("lv{0}/rl1", i+1);
            mRewardLabels[i] = ObjectCommon.GetChildRichLabel(mWindow, mStringBuilder.ToString());

            mStringBuilder.Length = 0;
            mStringBuilder.AppendFormat("lv{0}", i + 1);
            mRewardObj[i] = ObjectCommon.GetChild(mWindow, mStringBuilder.ToString());
        }


        GameObject backGround = ObjectCommon.GetChild(gameObject, "Anchor/Window/ss1");

        if (backGround != null)
        {
            UIEventListener ueBackGround = UIEventListener.Get(backGround);

            if (ueBackGround != null)
            {
                ueBackGround.onClick = OnBackGroundClick;
            }
        }

        // The manager holds a single callback, so a later assignment replaces this one; OnRemove
        // clears it.
        RewardTipsManager.GetInstance().ChangeRewardTips = OnTipsChange;
    }

    void Update()
    {
        if (mIsPanelClose)
        {
            return;
        }

        mReplayEffectTime += Time.deltaTime;

        mTotalTime -= Time.deltaTime;
        if (mTotalTime < 0)
        {
            mIsPanelClose = true;
            GameUIManager.instance.ShowWindow("PAT_AwardTips", false);
        }

        // The flag stays true until the next SetData, so the next reward change replays the effect
        // instead of only relabeling.
        if (mReplayEffectTime >= xyjClient.Setting.RewardTipsReplayTime)
        {
            RewardTipsManager.GetInstance().SetReplayEffect(true);
        }
    }

    public override void OnShow(object showParam = null)
    {
        SetData();
        SetLabel();
    }

    public override void OnClose()
    {
        RewardTipsManager.GetInstance().ClearRewardList();

        if (mAudio != null)
        {
            mAudio.Stop();
        }

        if (mEffect.IsNotNull())
        {
            mEffect.Stop();
        }
    }

    public override void OnRemove()
    {
        RewardTipsManager.GetInstance().ChangeRewardTips = null;
    }

    void OnTipsChange()
    {
        if (RewardTipsManager.GetInstance().GetIsReplayEffect())
        {
            SetData();
        }

        SetLabel();
    }

    void SetData()
    {
        if (mEffect.IsNotNull())
        {
            mEffect.Stop();
            mEffect.Play();
        }

        if (mAudio!= null)
        {
            mAudio.Stop();
            mAudio.Play();
        }

        mTotalTime = xyjClient.Setting.RewardTipsShowTime;
        mReplayEffectTime = 0;
        mIsPanelClose = false;
        RewardTipsManager.GetInstance().SetReplayEffect(false);
    }

    void SetLabel()
    {
        var rewardList = RewardTipsManager.GetInstance().GetRewardList();
        // A missing or empty list asks to close the window at once.
        if (rewardList == null || rewardList.Count == 0)
        {
            GameUIManager.instance.ShowWindow("PAT_AwardTips", false);
            return;
        }

        int i = 0;
        int rewardListCount = rewardList.Count;
        for (; i < xyjClient.Setting.MaxRewardTipsCount; i++)
        {
            if (mRewardLabels[i] == null || mRewardObj[i] == null)
            {
                continue;
            }

            // Rows past the reward count are hidden. Rows whose reward has a zero id, a zero count
            // or an unknown sheet are skipped, keeping their earlier visibility and text.
            if (i >= rewardListCount)
            {
                mRewardObj[i].SetActive(false);
                continue;
            }

            if (rewardList[i] == null)
            {
                continue;
            }

            if (rewardList[i].GetSheetId() == 0 || rewardList[i].GetCount() == 0)
            {
                continue;
            }

            var item = Singleton<SheetManager>.GetInstance().GetItemSheet(rewardList[i].GetSheetId());
            if (item == null)
            {
                continue;
            }

            mRewardObj[i].SetActive(true);
            mRewardLabels[i].text = ClientRTextSupport.GetRewardRTextEx(item, (int)rewardList[i].GetCount());
        }
    }

    void OnBackGroundClick(GameObject go)
    {
        GameUIManager.instance.ShowWindow("PAT_AwardTips", false);
    }
}
