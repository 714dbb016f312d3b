namespace FenteDex
{
    /// <summary>
    /// The user's ways back to life: free point respawns left, and the item and money cost of a
    /// paid one with how many paid ones are allowed and used.
    /// </summary>
    public class RespawnInfo
    {
        public int pointRespawnInfo;
        public uint costSheetID;
        public int costCount;
        public int moneyCount;
        public int payedTime;
        public int totalTime;
    }
}
