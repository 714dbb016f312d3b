/*
 * Holds each sheet's XML element by its name attribute. The elements are read from one UTF-8 XML
 * document whose root has sheet children.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// The sheets' data held in memory: an XML document whose &lt;sheet name="..." class="..."&gt;
/// elements carry each sheet's values, found by sheet name.
/// </summary>
public class SheetByteContainer
{
    Dictionary<string, XmlElement> mSheets = new Dictionary<string, XmlElement>();

    public bool LoadSheetBytes(byte[] data)
    {
        return Parse(data, mSheets);
    }

    public XmlElement GetSheet(string name)
    {
        XmlElement sheet = null;
        if (name != null)
        {
            mSheets.TryGetValue(name, out sheet);
        }
        return sheet;
    }

    public void Clear()
    {
        mSheets.Clear();
    }

    public static bool Parse(byte[] data, Dictionary<string, XmlElement> sheets)
    {
        // The map is cleared first, so null data or unreadable XML leaves it empty.
        sheets.Clear();
        if (data == null)
        {
            return false;
        }
        try
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs named in the data are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(Encoding.UTF8.GetString(data));
            foreach (XmlElement sheet in doc.DocumentElement.SelectNodes("sheet"))
            {
                // A repeated name keeps the last element; an element without a name attribute is
                // stored under the empty string.
                sheets[sheet.GetAttribute("name")] = sheet;
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("sheet data: " + ex.Message);
            return false;
        }
        return true;
    }
}
