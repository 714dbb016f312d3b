using System.Collections.Generic;

namespace T3Sheets
{
    /// <summary>
    /// The combine recipes (".combine_list2").
    /// </summary>
    public class ItemCombineListSheet2 : EntitySheet
    {
        public List<CombineInfo> Combines;
    }
}
