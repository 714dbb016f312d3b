/// <summary>
/// The effects placed in the scene itself. The scenes that the client loads carry none, so there
/// is nothing to update.
/// </summary>
public class SceneFxManager
{
    public void OnUpdate()
    {
    }
}
