/*
 * Singleton holding the server open-day count, which stays 0 until SetServerOpenDays is called.
 */
using Common;
class NewServerActivityManager : FenteDex.Singleton<NewServerActivityManager>
{
    private int mServerOpenDays = 0;

    public int GetServerOpenDays()
    {
        return mServerOpenDays;
    }
    public void SetServerOpenDays(int days)
    {
        mServerOpenDays = days;
    }
}
