using Common;
using FenteDex;

public static partial class ClientCommon
{
    /// <summary>The character sheet of a race: the sheet named after it ("human.race").</summary>
    public static T3Sheets.CharacterSheet GetSheetByRace(ERace race)
    {
        return Singleton<SheetManager>.GetInstance().GetSheetByName(race.ToString().ToLowerInvariant() + ".race") as T3Sheets.CharacterSheet;
    }
}
