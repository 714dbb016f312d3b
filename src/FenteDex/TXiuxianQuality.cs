namespace FenteDex
{
    /// <summary>
    /// The quality of a cultivation line, from 1; MUSK (gold) is the one below the last, EPIC.
    /// </summary>
    internal enum TXiuxianQuality
    {
        COMMON = 1,
        MUSK = 4,
        EPIC = 5,
    }
}
