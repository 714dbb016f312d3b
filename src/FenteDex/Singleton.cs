namespace FenteDex
{
    /// <summary>
    /// RSingleton under the name most callers use. GetInstance(index) asks for the instance of a
    /// client index; one client runs (Global.g_clientCount), so it is the same instance.
    /// </summary>
    public class Singleton<T> : RSingleton<T> where T : class, new()
    {
        public static T GetInstance(int index)
        {
            return GetInstance();
        }
    }
}
