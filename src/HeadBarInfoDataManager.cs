/*
 * Parses head-text settings from XML into HeadBarInfoData records keyed by their type attribute
 * and hands them out by type. Load can run more than once. It adds to the dictionary and replaces
 * records whose type repeats, and only Clear empties it.
 */
using System.Collections.Generic;
using System.Xml;
using FenteDex;

/// <summary>
/// The kinds of head texts (headinfo: &lt;headinfo type="" style="" duration="" startmove=""
/// xspeed="" yspeed="" xacc="" yacc="" autoscale="0|1" followuser="0|1"&gt;&lt;scale duration=""
/// x="" y="" alpha=""/&gt;...&lt;/headinfo&gt;), by type.
/// </summary>
public class HeadBarInfoDataManager : Singleton<HeadBarInfoDataManager>
{
    private Dictionary<string, HeadBarInfoData> mData = new Dictionary<string, HeadBarInfoData>();

    public static HeadBarInfoDataManager instance
    {
        get { return GetInstance(); }
    }

    public void Init()
    {
    }

    public void Clear()
    {
        mData.Clear();
    }

    /// <summary>
    /// Reads an attribute as a float in invariant culture, so "1.5" parses the same in any locale.
    /// A missing or unreadable value gives 0.
    /// </summary>
    private static float Float(XmlElement e, string name)
    {
        float value;
        return float.TryParse(e.GetAttribute(name), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    public void Load(string xml)
    {
        XmlDocument doc = new XmlDocument();
        // LoadXml throws on malformed XML before any record is added.
        doc.LoadXml(xml);
        foreach (XmlElement e in doc.GetElementsByTagName("headinfo"))
        {
            HeadBarInfoData data = new HeadBarInfoData();
            data.mStyle = e.GetAttribute("style");
            data.mDuration = Float(e, "duration");
            data.m_fStartMoveTime = Float(e, "startmove");
            data.mXInitSpeed = Float(e, "xspeed");
            data.mYInitSpeed = Float(e, "yspeed");
            data.mXAcceleration = Float(e, "xacc");
            data.mYAcceleration = Float(e, "yacc");
            // Only the exact text "1" turns these on, so "true" or a missing attribute leaves them
            // off.
            data.mAutoScale = e.GetAttribute("autoscale") == "1";
            data.mFollowUser = e.GetAttribute("followuser") == "1";
            // Scale steps are added in document order, and GetElementsByTagName on the element
            // also finds nested scale elements.
            foreach (XmlElement s in e.GetElementsByTagName("scale"))
            {
                HeadBarScaleInfoData scale = new HeadBarScaleInfoData();
                scale.mDuration = Float(s, "duration");
                scale.mXScale = Float(s, "x");
                scale.mYScale = Float(s, "y");
                scale.mAlpha = Float(s, "alpha");
                data.mHeadScaleInfoList.Add(scale);
            }
            // A later element with the same type replaces the earlier one.
            mData[e.GetAttribute("type")] = data;
        }
    }

    public HeadBarInfoData GetHeadBarInfoData(string type)
    {
        HeadBarInfoData data;
        // A null or unknown type gives null.
        return type != null && mData.TryGetValue(type, out data) ? data : null;
    }
}
