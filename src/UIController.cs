/*
 * Tracks which UI windows are open through a 64-bit bitmask held in a server database leaf, one
 * bit per Window value. Init clears state, loads the leaf handle and attaches an observer. On each
 * change the old and new masks are compared, and a window-state event is queued for each flipped
 * bit. Events from the first change after Init or Reset carry a flag so listeners can tell the
 * initial sync apart.
 */
using Common;
using FenteDex;
using ZenraLix;

class UIController : Singleton<UIController>
{
	int mWindwoStateLef  = 0;
	CommonObserver mObserver = new CommonObserver();
    bool mIsFirstUpdate = true;

    public void Init()
	{
		Clear();
		Load();
    }

    public void Reset()
    {
        mIsFirstUpdate = true;
    }

	public void Clear()
	{
        Reset();
        mWindwoStateLef = 0;
	}
	
	void Load()
	{
        int userBranch = DBRoot.GetInstance().GetServerDBBranch("USER");
        mWindwoStateLef = DBRoot.GetInstance().GetLeaf(userBranch, ":WINDOW_STATE");
        DBRoot.GetInstance().AddLeafObserver(mWindwoStateLef, mObserver);
        mObserver.OnUpdateChanges = OnUIChanged;
    }

    public bool IsWindowOpened(Window window)
    {
        long stateWidowOpened = DBRoot.GetInstance().GetValue64(mWindwoStateLef);
        // A mask of 0 counts as every window open. Otherwise bit (int)window decides; for example,
        // Window 3 tests flag 8.
        if(stateWidowOpened == 0)
            return true;

        long flag = 1;

        flag <<= (int)window;
        if ((stateWidowOpened & flag) == 0)
            return false;
        return true;
    }
    void OnUIChanged()
    {
        long oldUiState = DBRoot.GetInstance().GetOldValue64(mWindwoStateLef);
        long newUiState = DBRoot.GetInstance().GetValue64(mWindwoStateLef);

        // XOR keeps only the bits that flipped: old 0b0101 and new 0b0011 give 0b0110, so windows
        // 1 and 2 are notified. The loop scans bits 0 to 62.
        long changes = oldUiState ^ newUiState;

        //check every ui state change;
        for (int i = 0; i < 63; ++i)
        {
            long flag = 1;
            flag <<= i;
            if ((changes & flag) != 0)
            {
                NotifyChange((Window)i);
            }
        }

        // The flag is cleared only after every notification is queued, so all events from the
        // first change carry true.
        if(mIsFirstUpdate)
        {
            mIsFirstUpdate = false;
        }
    }
    void NotifyChange(Window window)
    {
        // AddEvent may return null, and in that case this change is not reported.
        ClientEvent nEvent = ClientEventManager.GetInstance().AddEvent(GameEventID.GEWindowStateChange);
        if (nEvent != null)
        {
            nEvent.SetID(GameEventID.GEWindowStateChange);
            nEvent.AddParameter(window);
            nEvent.AddParameter(mIsFirstUpdate);
        }
    }
}
