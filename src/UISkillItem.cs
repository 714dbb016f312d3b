using UnityEngine;
using FenteDex;
using T3Sheets;

/// <summary>
/// One skill of the skill list: icon ("icon"), name ("name") and level ("lv") of its phrase, the
/// mark that it can be learnt or raised ("up"), the red mention ("mention") and the selection
/// effect ("effect").
/// </summary>
public class UISkillItem : MonoBehaviour
{
    public Phrase mPhrase;
    public int mIndex;

    private UIIconBaseEx mIcon = new UIIconBaseEx();
    private UILabel mName;
    private UILabel mLevel;
    private GameObject mUp;
    private GameObject mMention;
    private GameObject mEffect;

    public void Init()
    {
        mIcon.SetSprite(ObjectCommon.GetChildUISlicedSprite(gameObject, "icon"));
        mName = ObjectCommon.GetChildUILabel(gameObject, "name");
        mLevel = ObjectCommon.GetChildUILabel(gameObject, "lv");
        mUp = ObjectCommon.GetChild(gameObject, "up", false);
        mMention = ObjectCommon.GetChild(gameObject, "mention", false);
        mEffect = ObjectCommon.GetChild(gameObject, "effect", false);
        ExUITab tab = GetComponent<ExUITab>();
        if (tab != null)
        {
            tab.OnClickHandler = OnClicked;
        }
        ClearItem();
    }

    // Chosen: the skill window shows this skill.
    private void OnClicked()
    {
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GESkillItemRefurbish).AddParameter(mIndex);
    }

    public void SetSkillInfo(Phrase phrase, int index)
    {
        mPhrase = phrase;
        mIndex = index;
        BrickSheet skill = phrase == null ? null : phrase.GetSkillInfo();
        if (skill == null)
        {
            ClearItem();
            return;
        }
        mIcon.SetIcon(phrase.GetSkillAtlas(), phrase.GetSkillIcon());
        if (mName != null)
        {
            mName.text = skill.SkillName;
        }
        if (mLevel != null)
        {
            mLevel.text = IsLearned(phrase) ? skill.Level.ToString() : string.Empty;
        }
        SetSkillIcon(true);
    }

    public void ClearItem()
    {
        mPhrase = null;
        mIcon.Clear();
        if (mName != null)
        {
            mName.text = string.Empty;
        }
        if (mLevel != null)
        {
            mLevel.text = string.Empty;
        }
        SetSkillIcon(false);
        SetSkillMentionIcon(false);
        StopEffect();
    }

    private static bool IsLearned(Phrase phrase)
    {
        return Singleton<PhraseManager>.GetInstance().GetLearnedPhraseBySkillID(phrase.GetSkillInfo().ID) != null;
    }

    /// <summary>
    /// Whether the user may learn the skill now (it is not learnt yet) or raise it (its next level
    /// is within the user's level, money and zhenqi).
    /// </summary>
    public SkillsType GetSkillsType(Phrase phrase, UISkillItem item)
    {
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (phrase == null || phrase.GetSkillInfo() == null || user == null)
        {
            return SkillsType.Unknow;
        }
        bool learned = IsLearned(phrase);
        Phrase next = learned ? Singleton<PhraseManager>.GetInstance().GetNextLevelSkill(phrase) : phrase;
        BrickSheet skill = next == null ? null : next.GetSkillInfo();
        if (skill == null
            || user.GetLevelValue() < skill.LevelLimit
            || user.GetZhenQiValue() < skill.ReqZhenQi
            || Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY) < skill.ReqMoney)
        {
            return SkillsType.Unknow;
        }
        return learned ? SkillsType.Upgrade : SkillsType.EnabelStudy;
    }

    /// <summary>
    /// 1 when the skill can be learnt or raised now, else 0.
    /// </summary>
    public int GetSkillStudyCount()
    {
        return GetSkillsType(mPhrase, this) == SkillsType.Unknow ? 0 : 1;
    }

    /// <summary>
    /// Shows the "up" mark if the skill can be learnt or raised (show false hides it).
    /// </summary>
    public void SetSkillIcon(bool show)
    {
        if (mUp != null)
        {
            mUp.SetActive(show && GetSkillStudyCount() > 0);
        }
    }

    public void SetSkillMentionIcon(bool show)
    {
        if (mMention != null)
        {
            mMention.SetActive(show);
        }
    }

    /// <summary>
    /// Shows the item selected: its effect, and its tab pressed (the others of the list released)
    /// without choosing it again.
    /// </summary>
    public void PlayEffect()
    {
        if (mEffect != null)
        {
            mEffect.SetActive(true);
        }
        ExUITab tab = GetComponent<ExUITab>();
        if (tab != null && !tab.pressed)
        {
            tab.OnClickHandler = null;
            tab.pressed = true;
            tab.OnClickHandler = OnClicked;
        }
    }

    public void StopEffect()
    {
        if (mEffect != null)
        {
            mEffect.SetActive(false);
        }
    }
}
