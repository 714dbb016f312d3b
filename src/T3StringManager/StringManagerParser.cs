/*
 * Loads the client's text tables and looks keys up in them. parsePhraseDoc adds clause texts for
 * one language from an XML document. ParseStaticString adds static texts from a UTF-8 file of "KEY
 * [text]" entries, and the two getters read the matching table. Both parsers add to what is
 * already loaded, with later keys overwriting earlier ones, and only Clear or Init empties the
 * tables. Unknown keys are answered with a marker string instead of null.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

namespace T3StringManager
{
    /// <summary>
    /// Each member's name is also the XML attribute read for that language, for example cn.
    /// </summary>
    public enum LangType
    {
        cn,
    }

    /// <summary>
    /// The client's own texts: the clause strings of the phrase documents (system messages,
    /// update and load texts) and the static strings of the language package ("KEY [text]"
    /// lines). A missing key gives "NotExist:KEY".
    /// </summary>
    public class StringManagerParser
    {
        static StringManagerParser mInstance = new StringManagerParser();
        public static StringManagerParser instance() { return mInstance; }

        /// <summary>
        /// Static and shared by every caller; inside this class only CurrentLangStr reads it, and
        /// the parsers take the language as a parameter.
        /// </summary>
        public static LangType CurrentLangType = LangType.cn;
        public static string CurrentLangStr { get { return CurrentLangType.ToString(); } }

        Dictionary<string, string> mClauses = new Dictionary<string, string>();
        Dictionary<string, string> mStatics = new Dictionary<string, string>();

        public void Init()
        {
            Clear();
        }

        public void Clear()
        {
            mClauses.Clear();
            mStatics.Clear();
        }

        /// <summary>
        /// Reads &lt;clause id="KEY" cn="text"/&gt; elements, taking the attribute of the language.
        /// </summary>
        public void parsePhraseDoc(ref StringBuilderEx xml, LangType lang)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the document are not fetched while it
            // loads.
            doc.XmlResolver = null;
            doc.LoadXml(xml.ToString());
            string attr = lang.ToString();
            // Only direct children of the root that are named clause are read.
            foreach (XmlNode node in doc.DocumentElement.SelectNodes("clause"))
            {
                XmlAttribute id = node.Attributes["id"];
                XmlAttribute text = node.Attributes[attr];
                // Clauses missing the id or this language's attribute are skipped, and a repeated
                // id keeps the last text.
                if (id != null && text != null)
                {
                    mClauses[id.Value] = text.Value;
                }
            }
        }

        /// <summary>
        /// Reads "KEY [text]" entries; in the text "\n" is a line break and "\]" a bracket.
        /// </summary>
        public void ParseStaticString(byte[] data)
        {
            // Null data changes nothing, and the tables keep their contents.
            if (data == null)
            {
                return;
            }
            StringBuilderEx str = new StringBuilderEx(Encoding.UTF8.GetString(data));
            StringBuilderEx label = new StringBuilderEx();
            int idx = 0;
            int length = str.Length;
            while (true)
            {
                CI18N.skipWhiteSpace(ref str, ref idx, ref length);
                if (idx >= length)
                {
                    return;
                }
                // A malformed entry logs an error and ends the whole parse, while entries already
                // read stay loaded.
                if (!CI18N.parseLabel(ref str, ref idx, ref length, ref label))
                {
                    Debug.LogError("static string: label expected at " + idx);
                    return;
                }
                CI18N.skipWhiteSpace(ref str, ref idx, ref length);
                if (idx >= length || str[idx] != '[')
                {
                    Debug.LogError("static string: '[' expected after " + label.ToString());
                    return;
                }
                StringBuilder text = new StringBuilder();
                // The text runs to the first unescaped ']' and may span several lines.
                for (idx++; idx < length && str[idx] != ']'; idx++)
                {
                    char c = str[idx];
                    // A backslash takes the next character literally, except that n and t become
                    // newline and tab; for example, a\]b yields a]b.
                    if (c == '\\' && idx + 1 < length)
                    {
                        c = str[++idx];
                        c = c == 'n' ? '\n' : c == 't' ? '\t' : c;
                    }
                    text.Append(c);
                }
                // Steps past the ']'. An unclosed text runs to the end of the data and is still
                // stored, after which the next end check stops the parse.
                idx++;
                // A repeated label overwrites the earlier text.
                mStatics[label.ToString()] = text.ToString();
            }
        }

        public string GetCClauseStr(string key)
        {
            return Find(mClauses, key);
        }

        public string GetStaticStringVal(string key)
        {
            return Find(mStatics, key);
        }

        static string Find(Dictionary<string, string> table, string key)
        {
            string val;
            if (key != null && table.TryGetValue(key, out val))
            {
                return val;
            }
            // A null key gives just "NotExist:", because concatenating null adds nothing.
            return "NotExist:" + key;
        }
    }
}
