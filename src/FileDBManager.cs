using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The sheets' data read from the sheet file written to disk (same form as SheetByteContainer's).
/// </summary>
public class FileDBManager : FenteDex.Singleton<FileDBManager>
{
    Dictionary<string, XmlElement> mSheets = new Dictionary<string, XmlElement>();

    public void Init()
    {
        mSheets.Clear();
    }

    public void Reset()
    {
        mSheets.Clear();
    }

    public bool Load(string path)
    {
        if (!System.IO.File.Exists(path))
        {
            return false;
        }
        return SheetByteContainer.Parse(System.IO.File.ReadAllBytes(path), mSheets);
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
}
