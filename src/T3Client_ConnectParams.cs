/// <summary>
/// Parameters of the client's connection to the game server.
/// </summary>
public class T3Client_ConnectParams
{
    public enum DisconnectType
    {
        eDT_ByhandClose,
    }
}
