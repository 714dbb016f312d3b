using System.Text;
using FenteDex;

/// <summary>
/// Keeps the assistant config text (assistant_&lt;lang&gt;) for the assistant window.
/// </summary>
public class AssistantManager : Singleton<AssistantManager>
{
    private string mConfig;

    public void Init()
    {
        mConfig = null;
    }

    public void Load(byte[] bytes)
    {
        mConfig = bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }
}
