/// <summary>
/// The build's channel: ad id, channel id, game id, and which account features it shows
/// (Resources/adid_config, JSON).
/// </summary>
public class ADIDConfig
{
    public string ADID = string.Empty;
    public string CHID = string.Empty;
    public string GameID = string.Empty;
    public bool LKUser;
    public bool ShowChangeAccount;
    public bool ShowUserCenter;
}
