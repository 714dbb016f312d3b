namespace T3Sheets
{
    /// <summary>
    /// The cultivation points: what each point of each line of each level costs and gives.
    /// </summary>
    public class XiuxianSheet : EntitySheet
    {
        DfnXiuxian XiuxianInfo;

        public DfnXiuxian GetXiuxianInfo() { return XiuxianInfo; }
    }
}
