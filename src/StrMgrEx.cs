/*
 * Loads localized strings from XML into a key-to-text dictionary and looks them up, filling
 * string.Format placeholders when needed. Init must run before lookups. It reads each text child
 * of the root element, takes its id and value attributes, and keeps the first value when an id
 * repeats. The GetStr overloads build on each other. The PBStr form chooses between a dynamic and
 * a literal string. The PBDynStr form resolves the parameters and calls the formatting form, which
 * falls back to the key itself when the entry is missing or formatting fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FenteDex;
using UnityEngine;
using System.IO;
using ZentaRix;
using Common;


public class StrMgrEx : Singleton<StrMgrEx>
{
    public Dictionary<string, string> mStrDictionary;

    public bool Init(string strText)
    {
        // The dictionary is replaced before the input is checked, so a failed Init leaves an empty
        // dictionary rather than the earlier strings.
        mStrDictionary = new Dictionary<string, string>();

        if (strText == null)
        {
            Debug.LogError("null == strText");
            return false;
        }

        XmlDocument doc = new XmlDocument();
        // A null XmlResolver stops the parser from resolving external resources such as DTDs and
        // external entities.
        doc.XmlResolver = null;
        // Malformed text makes LoadXml throw an XmlException, which passes up to the caller.
        doc.LoadXml(strText);
        XmlNode node = doc.DocumentElement;

        if (node == null)
        {
            Debug.LogError("null == node");
            return false;
        }

        XmlNodeList textList = node.SelectNodes("text");
        if (textList == null)
        {
            Debug.LogError("null == textList");
            return false;
        }

        for (int i = 0; i < textList.Count; i++)
        {
            XmlNode att = textList[i];
            if (att == null)
            {
               continue;
            }
            XmlAttributeCollection atts = att.Attributes;
            if (atts == null)
            {
                continue;
            }

            XmlAttribute keyAtt = atts["id"];
            XmlAttribute valueAtt = atts["value"];
            if (keyAtt == null || valueAtt == null)
            { 
                // i is the index among text elements, not a line number in the file.
                Debug.LogError("error near line : " + i);
                continue;
            }

            string str_key = keyAtt.Value;
            string str_value = valueAtt.Value;
            // For duplicate ids the first value seen is kept, and later ones are skipped without
            // notice.
            if (mStrDictionary.ContainsKey(str_key))
            {
                continue;
            }

            mStrDictionary.Add(str_key, str_value);
        }

        return true;
    }

    public void Release()
    {
        mStrDictionary = null;
    }

    public string GetStr(string key)
    {
        // A missing key gives null here, while the formatting overload returns the key instead.
        if (mStrDictionary == null || string.IsNullOrEmpty(key))
        {
            return null;
        }

        string str_value = null;
        mStrDictionary.TryGetValue(key, out str_value);
        return str_value;
    }

    public string GetStr(string key, params string[] strParam)
    {
        if (mStrDictionary == null || strParam == null || string.IsNullOrEmpty(key))
        {
            return null;
        }

        string str_value = null;
        mStrDictionary.TryGetValue(key, out str_value);
        if (str_value == null) return key;

        try
        {
            // Counts opening braces as a rough number of placeholders. "a {0} b {1}" splits into 3
            // pieces, so it needs at least 2 parameters or the key is returned. Escaped braces
            // such as {{ are counted too.
            string[] arr = str_value.Split('{');
            if (arr != null && arr.Length - 1 > strParam.Length)
            {
                return key;
            }

            // A FormatException from a bad index or a stray brace is caught below, and the key is
            // returned.
            str_value = string.Format(str_value, strParam);
        }
        catch (Exception e)
        {
            DebugLog.LogException(e.Message);
            return key;
        }

        return str_value;
    }

    public string GetStr(PBDynStr pbDynStr)
    {
        try
        {
            string strName = pbDynStr.str_name;
            string[] paramArr = new string[pbDynStr.str_params.Count];

            for (int i = 0; i < paramArr.Length; i++)
            {
                PBParam param = pbDynStr.str_params[i];
                // Parameters of the string-key type are looked up in turn and become null when
                // that key is absent; parameters of other types are passed as their raw text.
                if (param.param_type == (uint)param_type.param_str_u)
                {
                    paramArr[i] = GetStr(param.param_str);
                }
                else
                {
                    paramArr[i] = param.param_str;
                }
            }

            return GetStr(strName, paramArr);
        }
        catch (Exception e)
        {
            // Exceptions, for example from a null pbDynStr or parameter list, are logged and give
            // null.
            DebugLog.LogException(e.Message);
            return null;
        }
    }

    public string GetStr(PBStr pbStr)
    {
        if (pbStr == null)
        {
            return null;
        }

        if (pbStr.is_dyn_str)
        {
            return GetStr(pbStr.dyn_str);
        }

        return pbStr.original_str;
    }

    //不要使用到这里
    public void SelfTest()
    {
        // Replaces the loaded dictionary with two sample entries, so any strings loaded by Init
        // are lost once this runs.
        mStrDictionary = new Dictionary<string, string>();
        mStrDictionary.Add("1", "hello world");
        mStrDictionary.Add("2", "hello {0}");

        //无参数形式
        Debug.LogError("no param : " + GetStr("1"));

        //有参数形式
        string param = "world";
        Debug.LogError("with param : " + GetStr("2", param));
    }

    //不要使用到这里
    public void InitTest()
    {
        string url = Application.dataPath + "/quest_zh.xml";
        Debug.LogError(url);
        // The XML file must exist in the project's data folder, or File.Open throws before Init is
        // reached.
        FileStream fileStream = File.Open(url, FileMode.Open);
        StreamReader sr = new StreamReader(fileStream);
        string str = sr.ReadToEnd();
        sr.Close();
        fileStream.Close();

        Init(str);

        //无参数形式
        Debug.LogError("no param : " + GetStr("01000001_title"));

        //有参数形式
        string param = "world";
        Debug.LogError("with param : " + GetStr("09000006_title", param));
    }
}
