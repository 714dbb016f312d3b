using System.Collections.Generic;

namespace T3Sheets
{
    /// <summary>
    /// The attacks of a skill, one entry a level.
    /// </summary>
    public class AttackListSheet : EntitySheet
    {
        public class Entry
        {
            public CAttackIDSheet ID = new CAttackIDSheet();
            public CAttackSheet Attack = new CAttackSheet();
        }

        public List<Entry> Attacks = new List<Entry>();
    }
}
