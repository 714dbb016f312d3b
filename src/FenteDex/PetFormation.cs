using System.Collections.Generic;
using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// A pet formation as the server sends it: id, texts, level and score, whether its skill is on,
    /// what the next level asks for, what a level reset gives back, and its places, each with its
    /// factor and the pet set there (0 for none).
    /// </summary>
    class PetFormation
    {
        uint mId;
        string mName = string.Empty;
        string mTypeDesc = string.Empty;
        string mSkillDesc = string.Empty;
        string mDesc = string.Empty;
        bool mSkillActive;
        int mGradeLimitNextLevel;
        int mSpendMoneyNextLevel;
        int mSpendZhenQiNextLevel;
        List<int> mPositionCoefs = new List<int>();
        List<PetMemberInfo> mMembers = new List<PetMemberInfo>();

        public int CurLevel { get; private set; }
        public int Score { get; private set; }
        public int RewardMoney { get; private set; }
        public int RewardZhenqi { get; private set; }

        /// <summary>
        /// Reads the fields in the order the server writes them.
        /// </summary>
        public void Serial(ref BitMemStream impulse)
        {
            int level = 0, score = 0, money = 0, zhenqi = 0, count = 0;
            impulse.Serial(ref mId);
            impulse.Serial(ref mName);
            impulse.Serial(ref mTypeDesc);
            impulse.Serial(ref mSkillDesc);
            impulse.Serial(ref mDesc);
            impulse.Serial(ref level);
            impulse.Serial(ref score);
            impulse.Serial(ref mSkillActive);
            impulse.Serial(ref mGradeLimitNextLevel);
            impulse.Serial(ref mSpendMoneyNextLevel);
            impulse.Serial(ref mSpendZhenQiNextLevel);
            impulse.Serial(ref money);
            impulse.Serial(ref zhenqi);
            impulse.Serial(ref count);
            CurLevel = level;
            Score = score;
            RewardMoney = money;
            RewardZhenqi = zhenqi;
            mPositionCoefs.Clear();
            mMembers.Clear();
            for (int i = 0; i < count; i++)
            {
                int coef = 0;
                ulong petId = 0;
                impulse.Serial(ref coef);
                impulse.SerialUInt64(ref petId);
                mPositionCoefs.Add(coef);
                PetMemberInfo member = new PetMemberInfo();
                member.PetId = petId;
                member.Position = i;
                mMembers.Add(member);
            }
        }

        public uint getFormationId() { return mId; }
        public string GetFormationName() { return mName; }
        public string GetTypeDesc() { return mTypeDesc; }
        public string GetSkillDesc() { return mSkillDesc; }
        public string GetForationDesc() { return mDesc; }
        public bool IsSkillActive() { return mSkillActive; }
        public int GetGradeLimitNextLevel() { return mGradeLimitNextLevel; }
        public int GetSpendMoneyNextLevel() { return mSpendMoneyNextLevel; }
        public int GetSpendZhenQiNextLevel() { return mSpendZhenQiNextLevel; }
        public int GetCurMemberTotal() { return mMembers.Count; }
        public List<PetMemberInfo> GetPetMemberList() { return mMembers; }

        public int GetPositionCoef(int position)
        {
            return position >= 0 && position < mPositionCoefs.Count ? mPositionCoefs[position] : 0;
        }

        /// <summary>
        /// The member at a place when a pet is set there; info is left as it was otherwise.
        /// </summary>
        public bool GetMemberInfoByPosition(int position, ref PetMemberInfo info)
        {
            if (position < 0 || position >= mMembers.Count || mMembers[position].PetId == 0)
            {
                return false;
            }
            info = mMembers[position];
            return true;
        }
    }
}
