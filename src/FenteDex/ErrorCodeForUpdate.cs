namespace FenteDex
{
    /// <summary>
    /// Login answers (ret_code) that keep the user out and show the service bulletin.
    /// </summary>
    public enum ErrorCodeForUpdate
    {
        Maintainning = 2,
        ChannelBan = 3,
    }
}
