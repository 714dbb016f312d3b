// Stand-in for the UI toolkit's UILocalization: the UI string table, which the client only starts and clears.
public class UILocalization
{
    static UILocalization mInstance;

    public static UILocalization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new UILocalization();
            }
            return mInstance;
        }
    }

    public void Init() { }

    public void Clear() { }
}
