using System;
using System.Security.Cryptography;
using System.Text;
using Common;
using FenteDex;

/// <summary>
/// Small helpers shared by the client: logging, rich-text colouring, the event tag of texts
/// and sheet lookups.
/// </summary>
public static class ClientCommon
{
    /// <summary>The character sheet of a race: the sheet named after it ("human.race").</summary>
    public static T3Sheets.CharacterSheet GetSheetByRace(ERace race)
    {
        return Singleton<SheetManager>.GetInstance().GetSheetByName(race.ToString().ToLowerInvariant() + ".race") as T3Sheets.CharacterSheet;
    }

    public static void Log(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    /// <summary>Colours the text with the name style of its quality.</summary>
    public static void DrawStrWithColor(ref string str, object quality)
    {
        str = string.Format("<S=TipNameLv{0}>{1}</S>", Convert.ToInt32(quality), str);
    }

    /// <summary>Green when the condition is met, red when not.</summary>
    public static void DrawStrWithEnable(ref string str, bool enable)
    {
        str = string.Format("<S={0}>{1}</S>", enable ? "TextGreen" : "TextRed", str);
    }

    /// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
    public static string MakeMD5(string text)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
        return Convert.ToHexString(hash).ToLowerInvariant();
    }

    /// <summary>
    /// Raises the event of the first "&lt;E=id,arg,...&gt;" tag in the text, the args as string
    /// parameters. Returns whether there was such a tag.
    /// </summary>
    public static bool parseETag(string text)
    {
        if (string.IsNullOrEmpty(text))
            return false;
        int start = text.IndexOf("<E=");
        if (start < 0)
            return false;
        int end = text.IndexOf('>', start);
        if (end < 0)
            return false;
        string[] parts = text.Substring(start + 3, end - start - 3).Split(',');
        int id;
        if (!int.TryParse(parts[0].Trim(), out id))
            return false;
        ClientEvent e = RealSingleton<ClientEventManager>.GetInstance().AddEvent((GameEventID)id);
        for (int i = 1; i < parts.Length; i++)
            e.AddParameter(parts[i].Trim());
        return true;
    }
}
