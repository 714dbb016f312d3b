namespace FenteDex
{
    /// <summary>
    /// Where the server list is asked for: the login service's address, from the client's
    /// srvlist_url config (JSON).
    /// </summary>
    public class SrvListSetting
    {
        public string SrvListUrl;
    }
}
