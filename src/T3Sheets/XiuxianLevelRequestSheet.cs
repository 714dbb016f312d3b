namespace T3Sheets
{
    /// <summary>
    /// The character level each cultivation level asks for.
    /// </summary>
    public class XiuxianLevelRequestSheet : EntitySheet
    {
        DfnXiuxianLevelReq XiuxianLevelReq;

        public DfnXiuxianLevelReq getXiuxianLeveReqInfo() { return XiuxianLevelReq; }
    }
}
