/*
 * Tracks a Facebook invite count that arrives as a string and turns it into a signed HTTP GET. The
 * JSON reply to that request lists reward grades and their states. A lazily created singleton that
 * survives scene loads holds the reward table parsed from XML by Load, the latest count and the
 * server's give-item list. OnUpdateNum sends the request, OnPFRes stores the reply and queues an
 * update event, and IsGradeEqual matches a table row to a reply entry by grade.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;
using LitJson;
using FenteDex;
using Common;

public class FBInviteManager : MonoBehaviour
{
    /// <summary>
    /// Reward rows parsed by Load, in document order; GetRewardList hands out this same list object
    /// rather than a copy.
    /// </summary>
    public List<facebook_reward> mGiftList = new List<facebook_reward>();
    private int mCurNum;
    /// <summary>
    /// Request timeout passed to HttpAccessor; Load replaces it with the configured HTTP check
    /// timeout when a network config exists.
    /// </summary>
    private int mRequestOutTime = 10000;
    /// <summary>
    /// Placeholders in order: base URL, escaped user name, count, game id, gateway id, then the MD5
    /// sign, which is inserted unescaped.
    /// </summary>
    private string mFBInviteNumUrl = "{0}/mobile/invite/fb_invite.php?userName={1}&inviteNum={2}&gameId={3}&gatewayId={4}&sign={5}";
    /// <summary>
    /// Reused for every URL, so its length is reset to zero before each build.
    /// </summary>
    private StringBuilder mStrBuilder = new StringBuilder(1024);
    private List<GiveItem> mGiveList = new List<GiveItem>();

    private static FBInviteManager mInstance = null;

    /// <summary>
    /// Creates the singleton on first call on a new GameObject that is kept across scene loads; the
    /// object's name matches the one InitSDK passes to the Android helper.
    /// </summary>
    static public FBInviteManager GetInstance()
    {
        if (mInstance == null)
        {
            GameObject obj = new GameObject("FBInviteManager");
            DontDestroyOnLoad(obj);
            mInstance = obj.AddComponent<FBInviteManager>();
        }

        return mInstance;
    }

    /// <summary>
    /// Rebuilds mGiftList from each facebook_reward element in the UTF-8 XML bytes. The timeout is
    /// updated even when the bytes are null, and in that case the old list is kept. A row missing
    /// number, item, desc or count stops parsing and keeps the rows read so far; a non-numeric
    /// number or count throws from int.Parse.
    /// </summary>
    public void Load(byte[] inviteReward)
    {
        if (xyjClient.Setting.NetConfig != null)
        {
            mRequestOutTime = xyjClient.Setting.NetConfig.HttpCheckTimeout;
        }
        if (inviteReward == null)
            return;
        string cont = Encoding.UTF8.GetString(inviteReward);
        XmlReader reader = XmlReader.Create(new System.IO.StringReader(cont));
        mGiftList.Clear();
        while (reader.Read())
        {
            // MoveToContent skips whitespace and declarations, so only start tags named
            // facebook_reward become rows; such tags without attributes are ignored.
            if (reader.MoveToContent() == XmlNodeType.Element && reader.Name == "facebook_reward")
            {
                facebook_reward r = new facebook_reward();
                if (reader.HasAttributes)
                {
                    string number = reader.GetAttribute("number");
                    if (string.IsNullOrEmpty(number))
                    {
                        return;
                    }
                    r.number = int.Parse(number);
                    string item = reader.GetAttribute("item");
                    if (string.IsNullOrEmpty(item))
                    {
                        return;
                    }
                    r.item = item;
                    //discript part
                    string desc = reader.GetAttribute("desc");
                    if (string.IsNullOrEmpty(desc))
                    {
                        return;
                    }
                    r.desc = desc;
                    //count
                    string count = reader.GetAttribute("count");
                    if (string.IsNullOrEmpty(count))
                    {
                        return;
                    }
                    r.count = int.Parse(count);
                    //add to list
                    mGiftList.Add(r);
                }
            }
        }
        reader.Close();
    }

    public List<facebook_reward> GetRewardList()
    {
        return mGiftList;
    }

    public int CurInviteNum
    {
        get { return mCurNum; }
        set { mCurNum = value; }
    }

    /// <summary>
    /// Passes the name "FBInviteManager", the same name GetInstance gives its GameObject, to an
    /// Android Java helper, so this only works on Android.
    /// </summary>
    public void InitSDK()
    {
        AndroidJavaObject unityUtil = new AndroidJavaObject("com.ixlelia.t3.tools.UnityUtil");
        if (unityUtil != null)
        {
            unityUtil.Call("InitGameInfoAndObj", new object[] { "FBInviteManager" });
        }
    }

    /// <summary>
    /// Parses msg as the new invite count, then signs and sends it; if msg is not an integer, the
    /// error is logged and the previous count is sent instead. The sign is the MD5 of user name,
    /// count, game id, active gateway id and invite key concatenated in that order. For example,
    /// "bob", 5, "12" and 3 give "bob5123" followed by the key, and the same values, URL-escaped,
    /// fill the query string.
    /// </summary>
    public void OnUpdateNum(string msg)
    {
        if (string.IsNullOrEmpty(msg))
            return;
        try
        {
            if (xyjClient.Setting == null)
                return;
            try
            {
                mCurNum = Convert.ToInt32(msg);
            }
            catch (Exception ecp)
            {
                DebugLog.LogException(ecp.Message.ToString());
            }

            mStrBuilder.Length = 0;
            string userName = LoginManager.GetInstance().UserAccount;
            string calSign = string.Format("{0}{1}{2}{3}{4}", userName, mCurNum, xyjClient.mADIDConfg.GameID,
                ServiceManager.GetInstance().ActiveGatewayID, xyjClient.Setting.InviteMD5Key);
            string oriSign = ClientCommon.MakeMD5(calSign);
            mStrBuilder.AppendFormat(mFBInviteNumUrl, xyjClient.Setting.FBInviteUrl, WWW.EscapeURL(userName),
                WWW.EscapeURL(mCurNum.ToString()), WWW.EscapeURL(xyjClient.mADIDConfg.GameID), WWW.EscapeURL(ServiceManager.GetInstance().ActiveGatewayID.ToString()), oriSign);

            HttpAccessor.GetInstance().StartRequestGet(mStrBuilder.ToString(), OnPFRes, mRequestOutTime);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.ToString());
        }
    }

    /// <summary>
    /// Parses msg as an integer login state and queues a GEFBLoginState event carrying it;
    /// non-numeric input is logged and no event is raised.
    /// </summary>
    public void OnLoginAndOut(string msg)
    {
        if (string.IsNullOrEmpty(msg))
            return;
        try
        {
            int state = System.Convert.ToInt32(msg);
            ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFBLoginState);
            if (evt != null)
            {
                evt.AddParameter(state);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("OnLoginAndOut error: " + ex.ToString());
        }
    }

    /// <summary>
    /// Returns on an empty, unparsable or null reply, leaving mGiveList unchanged. Otherwise the
    /// old list is emptied before being replaced, so any list a caller earlier got from
    /// GetGiveItemList becomes empty, and a GEFBInvteNbUpdate event is queued.
    /// </summary>
    public void OnPFRes(string response)
    {
        if (string.IsNullOrEmpty(response))
            return;

        PFResObj obj = null;
        try
        {
            obj = JsonMapper.ToObject<PFResObj>(response);
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning(ex.ToString());
        }

        if (obj == null)
            return;

        if (mGiveList != null)
        {
            mGiveList.Clear();
        }
        // Becomes null when the reply has no giveItem array, since the field has no initializer;
        // IsGradeEqual checks for that.
        mGiveList = obj.giveItem;

        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFBInvteNbUpdate);
    }

    public List<GiveItem> GetGiveItemList()
    {
        return mGiveList;
    }

    /// <summary>
    /// Returns the index of the first mGiveList entry whose grade equals fr.number, or -1 when
    /// nothing matches or either input is null; grades [5, 10] with number 10 give 1.
    /// </summary>
    public int IsGradeEqual(facebook_reward fr)
    {
        int result = -1;
        if (fr == null || mGiveList == null)
        {
            UnityEngine.Debug.LogWarning("IsGradeEqual: fr is null!");
            return result;
        }
        for (int i = 0; i < mGiveList.Count; ++i)
        {
            if (mGiveList[i].grade == fr.number)
            {
                result = i;
                break;
            }
        }
        return result;
    }
}

/// <summary>
/// Row of the Facebook reward table; number is the value IsGradeEqual compares with GiveItem.grade,
/// and count defaults to 1.
/// </summary>
public class facebook_reward
{
    public int number;
    public string item;
    public string desc = string.Empty;
    public int count = 1;

    public facebook_reward()
    {
    }

    /// <summary>
    /// Restores the same values the field initializers give.
    /// </summary>
    public void clear()
    {
        number = 0;
        item = null;
        desc = string.Empty;
        count = 1;
    }
}

/// <summary>
/// Shape of the JSON reply read by OnPFRes; field names must match the reply's keys for JsonMapper
/// to fill them.
/// </summary>
public class PFResObj
{
    public int gameId;
    public int gatewayId;
    public string userName = string.Empty;
    public List<GiveItem> giveItem;
}

public class GiveItem
{
    public int grade;
    public string status = string.Empty;
}

public class InviteNumRes
{
    public int status;
    public int number;
}
