namespace FenteDex
{
    /// <summary>
    /// A map's auto battle rules: its default mode, which modes it allows, and the search radius
    /// of the scope mode.
    /// </summary>
    public class MapBattle
    {
        public ushort mID;
        public float mAutoBattleR;
        public Common.BattleType mDefaultBattleMode = Common.BattleType.Unknown;
        public bool mIsScopeBattle;
        public bool mIsEntireMapBattle;
    }
}
