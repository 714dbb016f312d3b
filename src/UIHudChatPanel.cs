using Common;
using FenteDex;

/// <summary>
/// The chat strip of the HUD (PCh_Chat): rl1 shows the latest line that ChatManager posts for the
/// HUD (GEShowChannelChanged, spaced by its time lock); b1 opens the chat window on the current
/// chat channel.
/// </summary>
public class UIHudChatPanel : GameUIPanelBase
{
    private ExUIRichLabel mLine;

    void Awake()
    {
        mLine = ObjectCommon.GetChildRichLabel(FindWindow(), "rl1");
        ExUIButton button = ObjectCommon.GetChildExUIButton(FindWindow(), "b1");
        if (button != null)
        {
            button.OnButtonClick = OnChatClick;
        }
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShowChannelChanged, OnShowChannelChanged);
    }

    void OnShowChannelChanged(ClientEvent eve)
    {
        string line = string.Empty;
        eve.GetParameterString(ref line, 0);
        if (mLine != null)
        {
            mLine.text = line;
        }
    }

    void OnChatClick()
    {
        ChatManager chat = Singleton<ChatManager>.GetInstance();
        chat.ShowChatWindow(chat.GetUIChatChannel());
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShowChannelChanged, OnShowChannelChanged);
        mLine = null;
    }
}
