/// <summary>
/// The anti-bot SDK behind the client: its config is kept; this build has no SDK to start.
/// </summary>
public class AntibotManager
{
    private static AntibotManager mInst = new AntibotManager();
    private string mConfig;

    public static AntibotManager GetInstance()
    {
        return mInst;
    }

    public void LoadAntibotConfig(string text)
    {
        mConfig = text;
    }

    public void InitSDK()
    {
    }
}
