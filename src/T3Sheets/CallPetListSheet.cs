using Common;

namespace T3Sheets
{
    /// <summary>
    /// The pet call list: for each way of calling, its text, its free calls, its price (an amount
    /// of the money item named MoneyType) and the items its window shows.
    /// </summary>
    public class CallPetListSheet : EntitySheet
    {
        public class CallEntry
        {
            public TCallType CallType;
            public string Description;
            public int FreeCallMaxTime;
            public string MoneyType;
            public int Price;
            public string[] ShowTable;
        }

        CallEntry[] Calls;

        CallEntry GetEntry(TCallType callType)
        {
            return Calls == null ? null : System.Array.Find(Calls, c => c.CallType == callType);
        }

        public string GetDescription(TCallType callType)
        {
            CallEntry entry = GetEntry(callType);
            return entry == null ? string.Empty : entry.Description;
        }

        public int GetFreeCallMaxTime(TCallType callType)
        {
            CallEntry entry = GetEntry(callType);
            return entry == null ? 0 : entry.FreeCallMaxTime;
        }

        public string GetConsumeCallMoneyType(TCallType callType)
        {
            CallEntry entry = GetEntry(callType);
            return entry == null ? string.Empty : entry.MoneyType;
        }

        public int GetConsumeCallPrice(TCallType callType)
        {
            CallEntry entry = GetEntry(callType);
            return entry == null ? 0 : entry.Price;
        }

        public string[] GetShowTable(TCallType callType)
        {
            CallEntry entry = GetEntry(callType);
            return entry == null ? null : entry.ShowTable;
        }
    }
}
