using FenteDex;

/// <summary>
/// The player's sign-up state, read by the login tips (GuideExManager shows them in state 2).
/// </summary>
public class SignUpManager : Singleton<SignUpManager>
{
    private int mState;

    public int GetState()
    {
        return mState;
    }
}
