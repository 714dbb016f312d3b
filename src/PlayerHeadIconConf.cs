using Common;
using FenteDex;
using T3Sheets;

/// <summary>
/// The head icon of a role and sex, from its race's character sheet ("atlas:sprite", with or
/// without a leading '#').
/// </summary>
public class PlayerHeadIconConf : Singleton<PlayerHeadIconConf>
{
    public void GetIcon(ERole role, ESex sex, out string atlas, out string sprite)
    {
        atlas = string.Empty;
        sprite = string.Empty;
        CharacterSheet sheet = ClientCommon.GetSheetByRace(CharacterEntity.GetRace(role));
        if (sheet == null)
        {
            return;
        }
        string icon = (sex == ESex.Female ? sheet.mFemaleHeadIcon : sheet.mMaleHeadIcon).TrimStart('#');
        int colon = icon.IndexOf(':');
        if (colon < 0)
        {
            sprite = icon;
            return;
        }
        atlas = icon.Substring(0, colon);
        sprite = icon.Substring(colon + 1);
    }
}
