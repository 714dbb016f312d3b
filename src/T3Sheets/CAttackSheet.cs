namespace T3Sheets
{
    /// <summary>
    /// The effects of an attack, stage by stage, as names of effect set sheets.
    /// </summary>
    public class CAttackSheet
    {
        public string AttackBeginFX = string.Empty;
        public string AttackLoopFX = string.Empty;
        public string AttackEndFX = string.Empty;
        public string AttackStaticObjectCastFX = string.Empty;
        public string AttackFailFX = string.Empty;
        public string projectileFX = string.Empty;
        public string ImpactFX = string.Empty;
    }
}
