/*
 * Turns text phrases into inline icon markup for chat. LoadFaceConfig fills mFaceIconList from
 * XML, one FaceIcon per element. PhraseExpressions then scans a message against that list and asks
 * GetIconIdFromPhrase for the markup that replaces each phrase it finds. A separate phrase
 * dictionary is filled from bytes by Load and read back by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using Common;

/// <summary>
/// One configured face: PhraseExpressions looks for the text in mPhrases, and mAtlas with mIcon
/// fill the markup that replaces it.
/// </summary>
public class FaceIcon
{
    public int mId;
    public string mAtlas;
    public string mIcon;
    public string mPhrases;
}

internal class ExpressionManager :FenteDex.Singleton<ExpressionManager>
{
    private Dictionary<string, string> mExpressionMap;
    private Dictionary<string, string> mPhraseMap;
    private List<FaceIcon> mFaceIconList = new List<FaceIcon>();
    private System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        if (mExpressionMap != null)
        {
            mExpressionMap.Clear();
        }

        if (mPhraseMap != null)
        {
            mPhraseMap.Clear();
        }
        if (mFaceIconList != null)
        {
            mFaceIconList.Clear();
        }
    }

    /// <summary>
    /// Any earlier list is dropped first, so the list holds only the latest config. Every element
    /// named FaceIcon becomes one entry, and attributes left out keep their defaults (0 or null).
    /// </summary>
    public void LoadFaceConfig(string expression)
    {
        if (mFaceIconList!=null)
        {
            mFaceIconList.Clear();
        }
        XmlReader reader = XmlReader.Create(new System.IO.StringReader(expression));
        if (reader != null)
        {
            while (reader.Read())
            {
                if (reader.MoveToContent() == XmlNodeType.Element)
                {
                    if (reader.Name == "FaceIcon" )
                    {
                        FaceIcon faceIcon = new FaceIcon();
                        if (reader.HasAttributes)
                        {
                            if (reader.GetAttribute("ID")!= null)
                            {
                                try
                                {
                                    // An ID that doesn't parse is logged and the entry is still
                                    // added, with mId left at 0.
                                    faceIcon.mId = Convert.ToInt32(reader.GetAttribute("ID"));
                                }
                                catch (Exception ex)
                                {
                                    Common.DebugLog.LogException(ex.Message.ToString());
                                }
                                
                            }

                            if (reader.GetAttribute("Atlas") != null)
                            {
                                faceIcon.mAtlas = reader.GetAttribute("Atlas");

                            }
                            if (reader.GetAttribute("Icon") != null)
                            {
                               faceIcon.mIcon = reader.GetAttribute("Icon");
                            }
                            if (reader.GetAttribute("Phrases") != null)
                            {
                                faceIcon.mPhrases = reader.GetAttribute("Phrases");
                            }
                        }
                        if (faceIcon != null)
                        {
                            this.mFaceIconList.Add(faceIcon);
                        }

                    }
                }
            }
            reader.Close();
        }  
    }

    /// <summary>
    /// Replaces the whole phrase map with the dictionary read from the bytes.
    /// </summary>
    public void Load(byte[] phrases)
    {
        ByteReader reader = new ByteReader(phrases);
        if (reader == null)
        {
            return;
        }
        mPhraseMap = reader.ReadDictionary();
    }

    public List<FaceIcon> GetFaceIconList()
    {
        return mFaceIconList;
    }

    /// <summary>
    /// The key must be present, because the dictionary indexer throws on a missing key.
    /// </summary>
    public string GetPhraseBykey(string key)
    {
        return mPhraseMap[key];
    }

    /// <summary>
    /// Returns the markup of the first entry whose phrase equals the input exactly, or an empty
    /// string when none does. With mAtlas "a" and mIcon "b" the result is
    /// "&lt;I=1,30,30&gt;#a:b&lt;/I&gt;".
    /// </summary>
    private string GetIconIdFromPhrase(string phrase)
    {
        if (mFaceIconList == null)
        {
            return null;
        }
        for (int i = 0; i < mFaceIconList.Count; i++)
        {
            if (!string.IsNullOrEmpty(mFaceIconList[i].mPhrases) && mFaceIconList[i].mPhrases == phrase )
            {
                mStrBuilder.Length = 0;
                mStrBuilder.AppendFormat("<I=1,30,30>#{0}:{1}</I>", mFaceIconList[i].mAtlas, mFaceIconList[i].mIcon);
                return mStrBuilder.ToString(); 
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Entries are applied in list order, and each Replace swaps every occurrence. Once an earlier
    /// phrase has been replaced, a later phrase that overlapped it no longer matches.
    /// </summary>
    public void PhraseExpressions(ref string words)
    {
        if (mFaceIconList == null)
        {
            return;
        }
        for (int i = 0; i < mFaceIconList.Count; i++)
        {                   
            if ( !string.IsNullOrEmpty(mFaceIconList[i].mPhrases) && words.Contains(mFaceIconList[i].mPhrases)  )
            {
                words = words.Replace(mFaceIconList[i].mPhrases, GetIconIdFromPhrase(mFaceIconList[i].mPhrases)); //替换icon
            }
        }
    }
}
