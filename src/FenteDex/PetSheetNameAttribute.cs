namespace FenteDex
{
    /// <summary>
    /// A pet of the pet config: its sheet name and its base attributes.
    /// </summary>
    class PetSheetNameAttribute
    {
        public string mPetSheetName;
        public string mConstitutionBase;
        public string mDexterityBase;
        public string mInterlligenceBase;
        public string mEnergyBase;
        public string mStrengthBase;
    }
}
