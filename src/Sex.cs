/// <summary>
/// Values start at 1, so the default value 0 is neither BOY nor GIRL.
/// </summary>
public enum Sex
{
    BOY = 1,
    GIRL,
}
