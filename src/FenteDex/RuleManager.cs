/*
 * Singleton holding rule strings and a flush flag; GetRuleInfoList returns the list itself, or
 * null when the field is null.
 */
namespace FenteDex
{
    using System.Collections.Generic;

    internal class RuleManager : Singleton<RuleManager>
    {
        public bool mRuleFlush = false;
        public List<string> mRuleList = new List<string>();

        public List<string> GetRuleInfoList()
        {
            if (this.mRuleList != null)
            {
                return this.mRuleList;
            }
            return null;
        }
    }
}
