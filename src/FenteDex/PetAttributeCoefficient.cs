namespace FenteDex
{
    /// <summary>
    /// The factors of the pet base attribute formula, as the pet config gives them.
    /// </summary>
    class PetAttributeCoefficient
    {
        public string mConstitution;
        public string mDexterity;
        public string mInterlligence;
        public string mEnergy;
        public string mStrength;
    }
}
