namespace FenteDex
{
    /// <summary>
    /// RSingleton under the name the process-wide managers use.
    /// </summary>
    public class RealSingleton<T> : RSingleton<T> where T : class, new()
    {
    }
}
