namespace ZenraLix
{
    /// <summary>
    /// Banks of the server database; Main is the player's whole tree.
    /// </summary>
    public enum DBBranch
    {
        Main,
    }
}
