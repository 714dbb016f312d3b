// Stand-in for the store/billing SDK plug-in that ChargeManager pays through. There is no store
// here: every payment answers unpaid.
public static class StoreSdk
{
    public static void Pay(string code, int amount, System.Action<bool> done)
    {
        done(false);
    }
}
