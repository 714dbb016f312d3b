/*
 * Runs the panel for sending questions to a GM and reading the replies, using a submit view and a
 * check view switched by two tabs. Awake finds the widgets by child path, wires the tab and button
 * handlers, subscribes to the static UIQuestion.onChangeDelegate (removed again in OnRemove), and
 * initializes T3GMManager. On submit, the title and text are checked and joined, words from
 * ChatManager's list are masked, the result is stored on T3GMManager, and the query URL is fetched
 * with an HTTP GET, with OnPushResult reading the reply. The check view clears its list and
 * fetches the list URL. OnListResult deserializes the XML reply and adds up to GMREPLYCOUNT
 * question rows, and choosing a row shows its name and text through OnFlushQuestion.
 */
using System;
using FenteDex;
using T3StringManager;
using Common;
using UnityEngine;

public class UIGMPanel : GameUIPanelBase
{
    /// <summary>
    /// Timeout used when no NetConfig is loaded. It is passed to HttpAccessor in the same place as
    /// HttpCheckTimeout.
    /// </summary>
    private const int RequestOutTime = 10000;

    private GameObject mWindow;
    private GameObject mPush;
    private GameObject mCheck;

    private ExUIButton mCheckButton;
    private ExUIButton mPushButton;
    private ExUIButton mQuit;

    private ExUITab mBUG;
    private ExUITab mUpdate;
    private ExUITab mMoney;
    private ExUITab mAdvice;
    private ExUITab mCurrent;
    private UIInput mQuestionName;
    private UIInput mQuestionText;
    private ExUIRichLabel mNameLable;
    private ExUIRichLabel mTextLable;
    private ExUITab mPushTab; 
    private ExUITab mCheckTab;
    private ExUIListViewTest mQuestionList;
    private UILabel mCountLabel;

    private ExUITab curTab = null;
    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject,  "Anchor/Window", false);
        mPush = ObjectCommon.GetChild(mWindow, "question", false);
        mCheck = ObjectCommon.GetChild(mWindow, "inquries", false);
        mQuestionName = ObjectCommon.GetChildComponent<UIInput>(mWindow, "question/Input1/ss1");
        mQuestionText = ObjectCommon.GetChildComponent<UIInput>(mWindow, "question/Input2/ss1");
        // This label becomes the question text input's display label below.
        var temp = ObjectCommon.GetChildUILabel(mWindow, "question/Input2/rl1");
        mCountLabel = ObjectCommon.GetChildUILabel(mCheck, "l5");
        // The reply counter starts at "0/N", where N is the configured GMREPLYCOUNT.
        mCountLabel.text = "0/" + xyjClient.Setting.GMREPLYCOUNT.ToString();
        if (mQuestionName != null)
        {
            if (mQuestionName.label != null)
            {
                mQuestionName.label.maxLineCount = 1;
            }
        }
        if (this.mQuestionText != null)
        {
            this.mQuestionText.enabled = true;
            if (temp != null)
            {
                this.mQuestionText.label = temp;
            }
        }
        mNameLable = ObjectCommon.GetChildRichLabel(mCheck, "rl1");
        mTextLable = ObjectCommon.GetChildRichLabel(mCheck, "rl2");
        mQuestionList = ObjectCommon.GetChildExUIListViewTest(mCheck, "sv/ExUIGrid/ExUIDragPanelContents/lv1");
        mPushTab = ObjectCommon.GetChildExUITab(mWindow, "lv1/t_tijiao");
        mCheckTab = ObjectCommon.GetChildExUITab(mWindow, "lv1/t_chakan");

        mBUG = ObjectCommon.GetChildExUITab(mPush, "b1");
        mUpdate = ObjectCommon.GetChildExUITab(mPush, "b4");
        mMoney = ObjectCommon.GetChildExUITab(mPush, "b3");
        mAdvice = ObjectCommon.GetChildExUITab(mPush, "b5");

        if (mBUG != null)
        {
            mBUG.OnClickHandler = OnBugTabClick;
        }
        if (mUpdate != null)
        {
            mUpdate.OnClickHandler = OnUpdateTabClick;
        }
        if (mMoney != null)
        {
            mMoney.OnClickHandler = OnMoneyTabClick;
        }
        if (mAdvice != null)
        {
            mAdvice.OnClickHandler = OnAdviceTabClick;
        }
        if (mPushTab != null)
        {
            // The panel opens on the submit tab, with the check tab released.
            mPushTab.pressed = true;
            mPushTab.OnClickHandler = OnPushTabClick;
        }
        if (mCheckTab != null)
        {
            mCheckTab.pressed = false;
            mCheckTab.OnClickHandler = OnCheckTabClick;
        }

        
        mPushButton = ObjectCommon.GetChildExUIButton(mPush, "b2");
        if (mPushButton != null)
        {
            mPushButton.OnButtonClick = OnPushClick;
        }
        mQuit = ObjectCommon.GetChildExUIButton(mWindow, "lv1/back1/b1");
        if (mQuit != null)
        {
            mQuit.OnButtonClick = OnCloseClick;
        }
        // Static event. OnRemove unsubscribes, otherwise the static delegate would keep calling
        // this panel.
        UIQuestion.onChangeDelegate += OnFlushQuestion;
        Singleton<T3GMManager>.GetInstance().InitInfo();
    }

    /// <summary>
    /// Each show returns to the submit view and presses the BUG category, so getCurrentTab has a
    /// category by default.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        if (mPush != null)
        {
            mPush.SetActive(true);
        }
        if (mCheck != null)
        {
            mCheck.SetActive(false);
        }
        if (mPushTab != null)
        {
            mPushTab.pressed = true;
        }
        if (mBUG != null)
        {
            mBUG.pressed = true;
        }
    }
    public override void OnClose()
    {
    }

    public override void OnRemove()
    {
        UIQuestion.onChangeDelegate -= OnFlushQuestion;
    }
    
    private void OnCheckTabClick()
    {
        if (mPush != null)
        {
            mPush.SetActive(false);
        }
        if (mCheck != null)
        {
            mCheck.SetActive(true);
        }

        // The list is emptied before the request so new results don't append to old rows. It is
        // used without a null check.
        mQuestionList.Clear();
        string url = Singleton<T3GMManager>.GetInstance().CreateListUrl();

        GetListRequire(url);
    }

    private void OnCloseClick()
    {
        // Hides the window by its registered name and drops the listed rows.
        GameUIManager.instance.ShowWindow("PAG_AskGM", false, null, null);

        mQuestionList.Clear();
    }

    private void OnPushTabClick()
    {
        if (mPush != null)
        {
            mPush.SetActive(true);
        }
        if (mCheck != null)
        {
            mCheck.SetActive(false);
        }

        if(mNameLable != null)
        {
            mNameLable.text = string.Empty;
        }
        if (mTextLable != null)
        {
            mTextLable.text = string.Empty;
        }
    }
    /// <summary>
    /// Validation order matters: the length checks run before the empty checks. For example, a
    /// 60-character title gets GMNAMEERR even when no category tab is pressed.
    /// </summary>
    private void OnPushClick()
    {
        if (mQuestionName == null || mQuestionText == null)
            return;

        string title = this.mQuestionName.text;
        string text = this.mQuestionText.text;
        string type = getCurrentTab();

        if(title.Length > 50)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMNAMEERR");
            return;
        }
        if(text.Length > 180)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMTEXTERR");
            return;
        }

        if (type == string.Empty || title == string.Empty || text == string.Empty)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMBUGPUSHERR");
            return;
        }

        // For example, title "Lag" and text "slow" become "Lag--------slow". The 180 limit was
        // applied before joining.
        text = title + "--------" + text;

        Singleton<T3GMManager>.GetInstance().setQuestionType(type);
        // The word list is one string with CRLF separators. It is trimmed and empty entries are
        // dropped, then each word found is replaced by replaceStr. Masking runs after the length
        // checks, so it can change the final length.
        string[] InvalidWords = Singleton<ChatManager>.GetInstance().mInvalidWords.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (uint i = 0; i < InvalidWords.Length;i++  )
        {
            if(text.Contains(InvalidWords[i]))
            {
                text = text.Replace(InvalidWords[i], Singleton<ChatManager>.GetInstance().replaceStr);
            }

        }
        // Type and text are stored on T3GMManager before CreateQueryUrl is called.
        Singleton<T3GMManager>.GetInstance().setQuestionText(text); 

        string url = Singleton<T3GMManager>.GetInstance().CreateQueryUrl();
        this.SendRequire(url);

        // The detail labels are cleared as soon as the request starts. The input fields are
        // cleared only on success, in OnPushResult.
        if (mNameLable != null)
        {
            mNameLable.text = string.Empty;
        }
        if (mTextLable != null)
        {
            mTextLable.text = string.Empty;
        }
    }

    public void SendRequire(string url)
    {
        // Prefers the configured HTTP timeout and falls back to RequestOutTime.
        int timeOut = (xyjClient.Setting.NetConfig != null)
            ? xyjClient.Setting.NetConfig.HttpCheckTimeout
            : RequestOutTime;
        Singleton<HttpAccessor>.GetInstance().StartRequestGet(url, OnPushResult, timeOut, false, null);
    }

    /// <summary>
    /// A reply without "result" is treated as a timeout. Otherwise the text after the last colon,
    /// minus its final character, is parsed as a number. For example, "...result:3}" gives "3}" and
    /// then 3. A positive number is success. Zero, a negative number or an unparseable one falls
    /// through to GM_TOO_FREQUENCLY.
    /// </summary>
    public void OnPushResult(string response)
    {
        if (!response.Contains("result"))
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMTIMEOUTERR");
            return;
        }

        string[] tmpStr = response.Split(new System.Char[] { ':' });
        string str = tmpStr[tmpStr.Length - 1];
        string result = str.Substring(0, str.Length - 1);
        
        try
        {
            int res = Convert.ToInt32(result);

            if (res > 0)
            {
                clearQuestion();

                // The pressed category is stored in curTab and released, so the next submit needs
                // a category chosen again unless another tab is still pressed.
                if((curTab = getCurrentClick()) != null)
                {
                    curTab.pressed = false; 
                }
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMPUSHSUCCESS");
                return;
            }
        }
        catch (Exception ex)
        {
            DebugLog.LogException(ex.Message.ToString());
        }
        RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GM_TOO_FREQUENCLY");
    }

    public void GetListRequire(string url)
    {
        int timeOut = (xyjClient.Setting.NetConfig != null)
            ? xyjClient.Setting.NetConfig.HttpCheckTimeout
            : RequestOutTime;
        Singleton<HttpAccessor>.GetInstance().StartRequestGet(url, OnListResult, timeOut, false, null);
    }

    /// <summary>
    /// The reply must contain all three marker strings before XML deserialization is tried. Any
    /// exception while reading or listing shows GMRESULTERR.
    /// </summary>
    public void OnListResult(string response)
    {
        if(!response.Contains("ixlelia") || !response.Contains("result") || !response.Contains("cookie"))
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMTIMEOUTERR");
            return;
        }

        try
        {
            ixlelia mResult = Assets.Scripts.Logic.Utility.GenericXmlSerializer.ReadFromXmlString<ixlelia>(response);

            if(mResult.result <= 0)
            {
                RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMRESULTERR");
                return;
            }

            
            if (mResult.questions != null)
            {
                // The list is capped at GMREPLYCOUNT. For example, with a cap of 10 and 14
                // questions, rows 0–9 are added and the counter reads "10/10".
                if (mResult.questions.Count > xyjClient.Setting.GMREPLYCOUNT)
                {
                    mCountLabel.text = xyjClient.Setting.GMREPLYCOUNT.ToString() + "/"  + xyjClient.Setting.GMREPLYCOUNT.ToString();
                    for (int i = 0; i < xyjClient.Setting.GMREPLYCOUNT; ++i)
                    {
                        UIQuestion listItem = mQuestionList.AddElmToList<UIQuestion>();
                        if (listItem != null)
                        {
                            listItem.setData(mResult.questions[i]);
                        }
                    }
                }
                else
                {
                    mCountLabel.text = mResult.questions.Count + "/" + xyjClient.Setting.GMREPLYCOUNT.ToString();
                    for (int i = 0; i < mResult.questions.Count; ++i)
                    {
                        UIQuestion listItem = mQuestionList.AddElmToList<UIQuestion>();
                        if (listItem != null)
                        {
                            listItem.setData(mResult.questions[i]);
                        }
                    }
                }
                
            }
        }
        catch
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("GMRESULTERR");
        }
    }

    /// <summary>
    /// Called through UIQuestion.onChangeDelegate to show the chosen question in the two detail
    /// labels.
    /// </summary>
    public void OnFlushQuestion(string name, string text)
    {
        if (this.mNameLable != null)
        {
            this.mNameLable.text = name;
        }
        if (this.mTextLable != null)
        {
            this.mTextLable.text = text;
        }
    }

    /// <summary>
    /// Checks the tabs in a fixed order (BUG, update, money, advice) and returns the first pressed
    /// one's localized string, or an empty string when none is pressed.
    /// </summary>
    public string getCurrentTab()
    {
        if (mBUG != null && mBUG.pressed)
        {
            return StringManagerParser.instance().GetStaticStringVal("GMBUG");
        }
        if (mUpdate != null && mUpdate.pressed)
        {
            return StringManagerParser.instance().GetStaticStringVal("GMUPDATE");
        }
        if (mMoney != null && mMoney.pressed)
        {
            return StringManagerParser.instance().GetStaticStringVal("GMMONEY");
        }
        if (mAdvice != null && mAdvice.pressed)
        {
            return StringManagerParser.instance().GetStaticStringVal("GMADVICE");
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same order as getCurrentTab, so both always pick the same tab.
    /// </summary>
    public ExUITab getCurrentClick()
    {
        if (mBUG != null && mBUG.pressed)
        {
            return mBUG;
        }
        if (mUpdate != null && mUpdate.pressed)
        {
            return mUpdate;
        }
        if (mMoney != null && mMoney.pressed)
        {
            return mMoney;
        }
        if (mAdvice != null && mAdvice.pressed)
        {
            return mAdvice;
        }
        return null;
    }

    public void clearQuestion()
    {
        if (mQuestionName != null)
        {
            this.mQuestionName.text = string.Empty;
        }
        if (mQuestionText != null)
        {
            this.mQuestionText.text = string.Empty;
        }
    }
    public void OnBugTabClick()
    {
        
    }
    public void OnUpdateTabClick()
    {
        
    }
    public void OnMoneyTabClick()
    {
        
    }
    public void OnAdviceTabClick()
    {
        
    }
}
