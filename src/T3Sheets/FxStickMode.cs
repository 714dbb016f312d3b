namespace T3Sheets
{
    /// <summary>
    /// How an effect sticks to its entity: the mode, the bone it follows and its offset.
    /// </summary>
    public struct FxStickMode
    {
        public enum TStickMode
        {
            Unknown = 0,
            Spawn,
            SpawnPermanent,
            Follow,
            UserBone,
            VisualBone,
            AttachWeapon,
            BoxColiderTop,
        }

        public TStickMode Mode;
        public string UserBoneName;
        public float OffsetX;
        public float OffsetY;
        public float OffsetZ;

        public bool IsValid()
        {
            return Mode != TStickMode.Unknown;
        }

        public void Reset()
        {
            Mode = TStickMode.Unknown;
            UserBoneName = null;
            OffsetX = 0;
            OffsetY = 0;
            OffsetZ = 0;
        }
    }
}
