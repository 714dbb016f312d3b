using ZenraLix;

namespace FenteDex
{
    /// <summary>
    /// The user's group as the server sends it (IMMORTAL_UNION:SEND_IU_INFO): the group's data,
    /// then whether the user's own member data follows and that data (title, contribution and
    /// its total, honour).
    /// </summary>
    public class GroupInfo
    {
        public string iuName = string.Empty;
        public string leaderName = string.Empty;
        public uint level;
        public uint iuRank;
        public uint curMembers;
        public uint maxMembers;
        public uint groupValueSum;
        public uint targetGrowUpValue;
        public uint repairCost;
        public long capitalSum;
        public uint hornourPoit;
        public string notice = string.Empty;
        public IUState iuState;
        public uint disbandTime;
        public bool hadMemberInfo;
        public uint iuTitle;
        public int capital;
        public int capitalSumPerson;
        public uint hornourPoitPerson;

        public void SerialInfo(ref BitMemStream stream)
        {
            uint state = 0;
            stream.Serial(ref iuName);
            stream.Serial(ref leaderName);
            stream.Serial(ref level);
            stream.Serial(ref iuRank);
            stream.Serial(ref curMembers);
            stream.Serial(ref maxMembers);
            stream.Serial(ref groupValueSum);
            stream.Serial(ref targetGrowUpValue);
            stream.Serial(ref repairCost);
            stream.Serial(ref capitalSum);
            stream.Serial(ref hornourPoit);
            stream.Serial(ref notice);
            stream.Serial(ref state);
            stream.Serial(ref disbandTime);
            stream.Serial(ref hadMemberInfo);
            if (hadMemberInfo)
            {
                stream.Serial(ref iuTitle);
                stream.Serial(ref capital);
                stream.Serial(ref capitalSumPerson);
                stream.Serial(ref hornourPoitPerson);
            }
            iuState = (IUState)state;
        }

        /// <summary>
        /// After a donation or an upgrade (IMMORTAL_UNION:UPDATE_INFO_IU): level, growth and its
        /// target, upkeep, the group's capital, the user's contribution and its total, members and
        /// their maximum.
        /// </summary>
        public void OnDonateInfoChanged(ref BitMemStream stream)
        {
            stream.Serial(ref level);
            stream.Serial(ref groupValueSum);
            stream.Serial(ref targetGrowUpValue);
            stream.Serial(ref repairCost);
            stream.Serial(ref capitalSum);
            stream.Serial(ref capital);
            stream.Serial(ref capitalSumPerson);
            stream.Serial(ref curMembers);
            stream.Serial(ref maxMembers);
        }
    }
}
