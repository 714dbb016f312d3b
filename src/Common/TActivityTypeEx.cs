namespace Common
{
    /// <summary>
    /// Kinds of the server's timed activities (up to enNbActType), then the pay award window's
    /// own tabs.
    /// </summary>
    public enum TActivityTypeEx
    {
        Unknown,
        enChargeFirst,
        enChargeEach,
        enChargeSum,
        enChargePerDay,
        enExpBonus,
        enMulti,
        enMultipve,
        enChallenge,
        enGuide,
        enImbattle,
        enKunLunJing,
        enMeet,
        enActNiuerRun,
        enActMystShop,
        enNbActType,
        enClientFirstCharge,
        enClientVip,
        enClientFavorableAct,
        enClientTimeLimitedShop,
    }
}
