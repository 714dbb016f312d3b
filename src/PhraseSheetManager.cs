/*
 * Reads a text table of skill, level and phrase sheet name. A skill at a level is then resolved to
 * its phrase sheet through SheetManager.
 */
using System.Collections.Generic;
using System.Text;
using T3Sheets;
using UnityEngine;

/// <summary>
/// Which phrase sheet casts a skill at a level: one line a phrase, "skillId level phraseSheetName".
/// </summary>
public class PhraseSheetManager
{
    Dictionary<long, string> mPhrases = new Dictionary<long, string>();

    public void Init()
    {
        mPhrases.Clear();
    }

    public void Clear()
    {
        mPhrases.Clear();
    }

    public bool LoadBrick2Phrase(byte[] data)
    {
        // The map is cleared first, so a failed load keeps only the lines before the bad one.
        mPhrases.Clear();
        if (data == null)
        {
            return false;
        }
        string[] lines = Encoding.UTF8.GetString(data).Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            // A null separator splits on any whitespace, and blank lines give no columns and are
            // skipped.
            string[] cols = lines[i].Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            int skill, level;
            if (cols.Length == 0)
            {
                continue;
            }
            if (cols.Length != 3 || !int.TryParse(cols[0], out skill) || !int.TryParse(cols[1], out level))
            {
                Debug.LogError("brick2phrase: bad line " + (i + 1));
                return false;
            }
            mPhrases[Key(skill, level)] = cols[2];
        }
        return true;
    }

    static long Key(int skill, int level)
    {
        // The skill goes in the high 32 bits and the level in the low 32. The uint cast keeps a
        // negative level from filling the high bits, so skill 3 at level 2 gives
        // 0x0000000300000002.
        return ((long)skill << 32) | (uint)level;
    }

    public PhraseSheet GetPhraseSheet(int skillId, int level)
    {
        string name;
        if (!mPhrases.TryGetValue(Key(skillId, level), out name))
        {
            return null;
        }
        return SheetManager.GetInstance().GetSheetByName(name) as PhraseSheet;
    }
}
