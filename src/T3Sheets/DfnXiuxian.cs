namespace T3Sheets
{
    /// <summary>
    /// The cultivation point rows, 45 a level (9 points of each of the 5 line qualities).
    /// </summary>
    public class DfnXiuxian
    {
        public class Detail
        {
            public int Request_monty;
            public int Request_zhenqi;
            public int Cut_down_time;
            public int Increment_point;
            public uint Increment_property;
            public int All_attribute;
        }

        public Detail[] XiuxianDetail;
    }
}
