using Common;

/// <summary>
/// The looks a race offers by sex (in the race's character sheet: &lt;raceClass&gt;&lt;male&gt;...).
/// </summary>
public class RaceClass
{
    public SexClass male;
    public SexClass female;

    public SexClass getSexClass(ESex sex)
    {
        switch (sex)
        {
            case ESex.Male:
                return male;
            case ESex.Female:
                return female;
            default:
                return null;
        }
    }
}
