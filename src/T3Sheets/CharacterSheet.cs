namespace T3Sheets
{
    /// <summary>
    /// A playable race: its default weapon, and by sex its head and half-length icons, its
    /// animation sheet and its looks (raceClass).
    /// </summary>
    public class CharacterSheet : EntitySheet
    {
        public string WeaponName = string.Empty;
        public string mMaleHeadIcon = string.Empty;
        public string mFemaleHeadIcon = string.Empty;
        public string mHalfAtlas = string.Empty;
        public string mMaleHalfIcon = string.Empty;
        public string mFemaleHalfIcon = string.Empty;
        public uint MaleAnimation;
        public uint FemaleAnimation;
        public RaceClass raceClass = new RaceClass();
    }
}
