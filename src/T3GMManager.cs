using FenteDex;
using UnityEngine;

/// <summary>
/// Questions to the GM service (the channel's GM url): who asks, the question's type and text,
/// and the urls that post a question and list the questions asked.
/// </summary>
public class T3GMManager : Singleton<T3GMManager>
{
    private string mAccount = string.Empty;
    private int mServerId;
    private string mType = string.Empty;
    private string mText = string.Empty;

    public void InitInfo()
    {
        mAccount = LoginManager.GetInstance().UserAccount;
        mServerId = RealSingleton<ServiceManager>.GetInstance().ActiveServerID;
    }

    public void setQuestionType(string type)
    {
        mType = type;
    }

    public void setQuestionText(string text)
    {
        mText = text;
    }

    static string GMUrl()
    {
        return UserCommentManger.GetInstance().GetUrl(UserCommentManger.ConfigType.GMURL);
    }

    public string CreateQueryUrl()
    {
        return string.Format("{0}?act=ask&account={1}&server={2}&type={3}&text={4}", GMUrl(), WWW.EscapeURL(mAccount), mServerId, WWW.EscapeURL(mType), WWW.EscapeURL(mText));
    }

    public string CreateListUrl()
    {
        return string.Format("{0}?act=list&account={1}&server={2}", GMUrl(), WWW.EscapeURL(mAccount), mServerId);
    }
}
