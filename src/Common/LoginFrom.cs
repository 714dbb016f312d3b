namespace Common
{
    /// <summary>
    /// Where a login was started from.
    /// </summary>
    public enum LoginFrom
    {
        LoginWindow,
    }
}
