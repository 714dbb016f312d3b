using T3Sheets;

namespace FenteDex
{
    /// <summary>
    /// A skill phrase built from its sheet: the skill at its level is the phrase's first brick.
    /// The slot it is learned in, its added levels and its cooldown state are set by whoever keeps
    /// the phrase; MaxCDTime starts as the skill's cooldown.
    /// </summary>
    public class Phrase
    {
        BrickSheet mSkill;

        public uint SheetID;
        public int Slot;
        public int mAddLevel;
        public bool ActiviateFlag;
        public float CDTime;
        public float MaxCDTime;
        public float GroupTime;
        public float CurCDTimeTime;
        public float MaxCDTimeTime;

        /// <summary>
        /// From the id of a phrase sheet; an unknown id leaves a phrase with no skill.
        /// </summary>
        public void BuildPhrase(uint sheetId)
        {
            BuildPhrase(SheetManager.GetInstance().GetSheetByID(sheetId) as PhraseSheet);
        }

        public void BuildPhrase(PhraseSheet sheet)
        {
            SheetID = sheet == null ? 0 : sheet.sheetID.ID;
            mSkill = sheet == null || sheet.Bricks.Length == 0 ? null : SheetManager.GetInstance().GetBrickSheet(sheet.Bricks[0]);
            MaxCDTime = mSkill == null ? 0f : mSkill.CDTime;
        }

        public BrickSheet GetSkillInfo() { return mSkill; }
        public int GetSkillID() { return mSkill == null ? 0 : mSkill.ID; }
        public int GetSkillLevel() { return mSkill == null ? 0 : mSkill.Level; }
        public string GetSkillAtlas() { return mSkill == null ? string.Empty : mSkill.Atlas; }
        public string GetSkillIcon() { return mSkill == null ? string.Empty : mSkill.Icon; }

        /// <summary>
        /// Whether the phrase can be cast: it has a skill and the skill is not passive.
        /// </summary>
        public bool PhraseValidate()
        {
            return mSkill != null && !mSkill.IsPassive;
        }
    }
}
