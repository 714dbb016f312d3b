using System.Collections.Generic;
using System.Text;
using T3Sheets;
using T3StringManager;

namespace FenteDex
{
    /// <summary>
    /// The user's phrase book: the phrase in each slot, as the server sends it (PHRASE:LEARN, one
    /// slot and phrase sheet a message; a level 0 skill is known but not learnt). Slot 0 holds the
    /// xp skill. It ticks the cooldowns of the phrases and of the client.
    /// </summary>
    public class PhraseManager : Singleton<PhraseManager>
    {
        public delegate void LearnedSkillReceive(Phrase phrase);

        /// <summary>The slot of the skill the user asked for, cast before the auto battle's own choice.</summary>
        public static int UserWantSkill;

        public static PhraseManager instance
        {
            get { return GetInstance(); }
        }

        public LearnedSkillReceive OnLearnedSkillReceive;
        public float ClientCDTime;
        bool mAutoState;
        SortedDictionary<int, Phrase> mPhrases = new SortedDictionary<int, Phrase>();

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            mPhrases.Clear();
            ClientCDTime = 0f;
            mAutoState = false;
            UserWantSkill = 0;
        }

        /// <summary>
        /// u8 slot, u32 phrase sheet id. A phrase already in the slot takes the new sheet, keeping
        /// its cooldown and whoever holds it.
        /// </summary>
        public void OnLearnPhrase(ref ZenraLix.BitMemStream impulse)
        {
            byte slot = 0;
            uint sheetId = 0;
            impulse.Serial(ref slot);
            impulse.Serial(ref sheetId);
            Phrase phrase;
            if (!mPhrases.TryGetValue(slot, out phrase))
            {
                phrase = new Phrase();
                phrase.Slot = slot;
                mPhrases[slot] = phrase;
            }
            phrase.BuildPhrase(sheetId);
            if (OnLearnedSkillReceive != null)
            {
                OnLearnedSkillReceive(phrase);
            }
        }

        public void OnUpdate(float delta)
        {
            ClientCDTime = System.Math.Max(0f, ClientCDTime - delta);
            foreach (Phrase phrase in mPhrases.Values)
            {
                phrase.CDTime = System.Math.Max(0f, phrase.CDTime - delta);
                phrase.GroupTime = System.Math.Max(0f, phrase.GroupTime - delta);
            }
        }

        /// <summary>
        /// The user's attack action has ended: the client may cast again.
        /// </summary>
        public void OnUserActionEnd()
        {
            ClientCDTime = 0f;
        }

        public void SetAutoState(bool auto)
        {
            mAutoState = auto;
        }

        public Phrase GetPhraseBySlot(int slot)
        {
            Phrase phrase;
            mPhrases.TryGetValue(slot, out phrase);
            return phrase;
        }

        public Phrase GetLearnedPhraseBySlot(int slot)
        {
            Phrase phrase = GetPhraseBySlot(slot);
            return phrase != null && phrase.GetSkillLevel() > 0 ? phrase : null;
        }

        /// <summary>
        /// The phrase of the book that casts the skill, learnt or not.
        /// </summary>
        public Phrase GetAllPhraseBySkillID(int skillId)
        {
            foreach (Phrase phrase in mPhrases.Values)
            {
                if (phrase.GetSkillInfo() != null && phrase.GetSkillID() == skillId)
                {
                    return phrase;
                }
            }
            return null;
        }

        public Phrase GetLearnedPhraseBySkillID(int skillId)
        {
            Phrase phrase = GetAllPhraseBySkillID(skillId);
            return phrase != null && phrase.GetSkillLevel() > 0 ? phrase : null;
        }

        /// <summary>
        /// The skill one level up, in the same slot; null at the top level.
        /// </summary>
        public Phrase GetNextLevelSkill(Phrase phrase)
        {
            if (phrase == null || phrase.GetSkillInfo() == null)
            {
                return null;
            }
            PhraseSheet sheet = RealSingleton<PhraseSheetManager>.GetInstance().GetPhraseSheet(phrase.GetSkillID(), phrase.GetSkillLevel() + 1);
            if (sheet == null)
            {
                return null;
            }
            Phrase next = new Phrase();
            next.BuildPhrase(sheet);
            next.Slot = phrase.Slot;
            return next;
        }

        public List<Phrase> GetPhraseList()
        {
            return new List<Phrase>(mPhrases.Values);
        }

        public List<Phrase> GetXpPhraseList()
        {
            return mPhrases.ContainsKey(0) ? new List<Phrase> { mPhrases[0] } : new List<Phrase>();
        }

        public List<Phrase> GetPassivePhraseList()
        {
            return GetPhraseList().FindAll(p => p.Slot != 0 && p.GetSkillInfo() != null && p.GetSkillInfo().IsPassive);
        }

        public List<Phrase> GetInitiativePhraseList()
        {
            return GetPhraseList().FindAll(p => p.Slot != 0 && p.GetSkillInfo() != null && !p.GetSkillInfo().IsPassive);
        }

        /// <summary>
        /// Name, cooldown and explanation of the skill; with showNext also the next level's.
        /// </summary>
        public string GetToolTipText(Phrase phrase, bool showNext)
        {
            BrickSheet skill = phrase == null ? null : phrase.GetSkillInfo();
            if (skill == null)
            {
                return string.Empty;
            }
            StringManagerParser parser = StringManagerParser.instance();
            string name = skill.SkillName;
            ClientCommon.DrawStrWithColor(ref name, skill.SkillClass);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<A=0>{0}</A>\n", name);
            if (skill.CDTime > 0f)
            {
                sb.AppendFormat("<A=0><S=TextDesc>{0}{1}</S></A>\n", skill.CDTime, parser.GetStaticStringVal("Second"));
            }
            sb.AppendFormat("<A=0><S=TextDesc>{0}</S></A>", skill.SkillExplain);
            Phrase next = showNext ? GetNextLevelSkill(phrase) : null;
            if (next != null)
            {
                sb.AppendFormat("\n<A=0><S=TextAscend>{0}{1}: {2}</S></A>", next.GetSkillLevel(), parser.GetStaticStringVal("Lvl"), next.GetSkillInfo().SkillExplain);
            }
            return sb.ToString();
        }

        /// <summary>The skill's level.</summary>
        public string GetTooltipTopRightText(Phrase phrase)
        {
            if (phrase == null || phrase.GetSkillInfo() == null)
            {
                return string.Empty;
            }
            return string.Format("<A=2><S=TextDesc>{0}{1}</S></A>", phrase.GetSkillLevel(), StringManagerParser.instance().GetStaticStringVal("Lvl"));
        }

        /// <summary>The level of a skill raised by added levels, marked as raised.</summary>
        public string GetShortcutToolTipTopRightText(Phrase phrase)
        {
            if (phrase == null || phrase.GetSkillInfo() == null)
            {
                return string.Empty;
            }
            return string.Format("<A=2><S=TextAscend>{0}{1}</S></A>", phrase.GetSkillLevel(), StringManagerParser.instance().GetStaticStringVal("Lvl"));
        }
    }
}
