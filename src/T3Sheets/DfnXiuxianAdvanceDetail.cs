namespace T3Sheets
{
    /// <summary>
    /// One line upgrade: its money, zhenqi and items, and the extra points and property it adds.
    /// </summary>
    public class DfnXiuxianAdvanceDetail
    {
        public class RequestItem
        {
            public string Request_sheetname;
            public int Count;
        }

        public int Request_money;
        public int Request_zhenqi;
        public int Extra_increment_point;
        public uint Extra_increment_property;
        public RequestItem[] XiuxianRequestItem;
    }
}
