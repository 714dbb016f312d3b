/// <summary>
/// The clients run in this process: the main client and the bots that GM commands add; g_index is
/// the client that calls act on now.
/// </summary>
public static class Global
{
    public static int g_clientCount = 1;
    public static int g_index = 0;
    public static int g_mainIndex = 0;

    public static bool IsMainClient()
    {
        return g_index == g_mainIndex;
    }

    public static bool IsRobot()
    {
        return g_index != g_mainIndex;
    }
}
