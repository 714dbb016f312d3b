namespace T3Sheets
{
    /// <summary>
    /// The level needs, one row a cultivation level from the first.
    /// </summary>
    public class DfnXiuxianLevelReq
    {
        public class ReqDetail
        {
            public int RequestLeve;
        }

        public ReqDetail[] XiuxianReqDetail;
    }
}
