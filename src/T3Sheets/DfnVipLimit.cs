namespace T3Sheets
{
    /// <summary>
    /// What one VIP level allows: times, energy, bonuses and its login gift ("name:number").
    /// </summary>
    public class DfnVipLimit
    {
        public string Description;
        public bool AskForTeammates;
        public bool BuyChallengeTimes;
        public bool BuyPVETimes;
        public DfnExpAdd[] ExpAddArray;
        public uint ExtraCradTimes;
        public uint FormationCoef;
        public uint GainHonorTimes;
        public uint GetEnergyValue;
        public uint GiveEnergyValue;
        public uint GoldenBagFreeTimes;
        public uint GoldenBagTotalTimes;
        public uint KunLunUseTimes;
        public uint TeamPvETimes;
        public uint TowerBuyTimes;
        public string VIPLoginGift = string.Empty;
    }
}
