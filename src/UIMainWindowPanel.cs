/// <summary>
/// The main window (MainWindow) of the world screen; StoryManager makes it active again when a
/// story ends.
/// </summary>
public class UIMainWindowPanel : GameUIPanelBase
{
    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
    }
}
