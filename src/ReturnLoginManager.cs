/// <summary>
/// Leaves the game for the login window, to log in with another account or character.
/// </summary>
public class ReturnLoginManager
{
    public static readonly ReturnLoginManager instance = new ReturnLoginManager();

    public void ExitAndLogin()
    {
        ReturnLoginManagerEx.GetInstance().RequestReturn2Login();
    }
}
