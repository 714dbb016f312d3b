/// <summary>
/// Shows one skill. SetPhrase builds a Phrase from an id and draws its icon and its name coloured
/// by skill class. The b1 button opens a tooltip with the coloured name and the skill's
/// explanation. An id of 0 clears the display and shows the mTip label instead. Clear drops the
/// cached Phrase, so the button does nothing until the next non-zero SetPhrase.
/// </summary>
internal class UIPetInfoPetSkill : UnityEngine.MonoBehaviour
{
    private ExUIRichLabel mRLabelName;
    private SimpleIcon mSimpleIconSkill;
    private FenteDex.Phrase mPhrase;
    private UILabel mTip;
    void Awake()
    {
        mRLabelName = ObjectCommon.GetChildRichLabel(this.gameObject, "rl1");
        mSimpleIconSkill = ObjectCommon.AddChildSimpleIcon(this.gameObject, "ss2");
        ExUIButton btn = ObjectCommon.GetChildExUIButton(gameObject, "b1");
        mTip = ObjectCommon.GetChildUILabel(this.gameObject, "$l7");
        if(mTip == null)
        {
            return;
        }
        if (btn != null)
        {
            btn.OnButtonClick = OnBackClicked;
        }
    }

    void OnDestroy()
    {
        mRLabelName = null;
        mSimpleIconSkill = null;
    }

    /// <summary>
    /// 设置技能
    /// </summary>
    /// <param name="phraseId"></param>
    public void SetPhrase(uint phraseId)
    {
        // Id 0 means no skill: the display is cleared and the tip label takes its place.
        if (phraseId == 0)
        {
            Clear();
            mTip.gameObject.SetActive(true);
            return;
        }
        mTip.gameObject.SetActive(false);
        // The Phrase object is reused across calls and is created only on first use or after a
        // Clear; BuildPhrase loads the new id into it.
        if (mPhrase == null)
        {
            mPhrase = new FenteDex.Phrase();
        }
        mPhrase.BuildPhrase(phraseId);
        //图标
        if (mSimpleIconSkill != null)
        {
            // The icon is set before the skill check, so when the skill info is missing, the Clear
            // below wipes it again.
            mSimpleIconSkill.SetIcon(mPhrase.GetSkillAtlas(), mPhrase.GetSkillIcon());
        }

        T3Sheets.BrickSheet skill = mPhrase.GetSkillInfo();
        // Without skill info, Clear also drops mPhrase, so OnBackClicked returns early until the
        // next SetPhrase succeeds.
        if (skill == null)
        {
            Clear();
            return;
        }
        //名称
        if (mRLabelName != null)
        {
            string name = skill.SkillName;
            // DrawStrWithColor rewrites the name in place through ref, based on SkillClass.
            ClientCommon.DrawStrWithColor(ref name, skill.SkillClass);
            mRLabelName.text = name;
        }
    }

    /// <summary>
    /// 清空显示
    /// </summary>
    public void Clear()
    {
        if (mPhrase != null)
        {
            mPhrase = null;
        }
        if (mSimpleIconSkill != null)
        {
            mSimpleIconSkill.ClearIcon();
        }
        if (mRLabelName != null)
        {
            mRLabelName.text = string.Empty;
        }
    }

    void OnEnable()
    {}

    void OnDisable()
    {}

    /// <summary>
    /// 技能
    /// </summary>
    void OnBackClicked()
    {
        // The tooltip needs a Phrase built by SetPhrase; after Clear, or before any skill is set,
        // a click does nothing.
        if (mPhrase == null)
        {
            return;
        }
        T3Sheets.BrickSheet skill = mPhrase.GetSkillInfo();
        if (skill == null)
        {
            return;
        }

        //技能名称+技能介绍
        string name = skill.SkillName;
        ClientCommon.DrawStrWithColor(ref name, skill.SkillClass);
        string desc = skill.SkillExplain;
        // The coloured name goes on the first line of the tooltip and the explanation on the
        // second.
        GameUITooltip.ShowELabelTooltip(string.Format("{0}\n{1}", name, desc));
    }
}
