namespace Common
{
    /// <summary>
    /// What the player shows or hides; value n is bit n of the server's flag.
    /// </summary>
    public enum HideOrShowInterface
    {
        Begin,
    }
}
