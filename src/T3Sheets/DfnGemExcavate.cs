namespace T3Sheets
{
    /// <summary>
    /// Opening the gem socket of a number (from 1): count of the material item strMaterial.
    /// </summary>
    public class DfnGemExcavate
    {
        public int index;
        public string strMaterial;
        public int count;
    }
}
