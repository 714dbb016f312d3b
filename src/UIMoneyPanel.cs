using FenteDex;
using Common;

/// <summary>
/// The money bar of the main window (PMo_Money, PPM_PetMoney). S_LineNum is the line (branch) of
/// the map that the user is on, as the server's NEW_LINE tells it.
/// </summary>
public class UIMoneyPanel : GameUIPanelBase
{
    public static byte S_LineNum = 1;

    void Awake()
    {
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFLUSHNEWLINE, OnNewLine);
    }

    void OnNewLine(ClientEvent eve)
    {
        eve.GetParameterByte(ref S_LineNum, 0);
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFLUSHNEWLINE, OnNewLine);
    }
}
