using ZenraLix;

/// <summary>
/// One side's result of an arena fight: the player's name, score and the honor gained.
/// </summary>
public class DungeonPvPStatics
{
    public string mName = string.Empty;
    public int mScore;
    public int mHonor;

    public void Clear()
    {
        mName = string.Empty;
        mScore = 0;
        mHonor = 0;
    }

    public void Serial(ref BitMemStream bms)
    {
        bms.SerialUnicodeString(ref mName);
        bms.Serial(ref mScore);
        bms.Serial(ref mHonor);
    }
}
