/// <summary>
/// The installed app and resource versions; a version a.b.c.d is the number
/// a*10000000 + b*100000 + c*1000 + d (ServiceManager.ChangeInt2Text reads it back).
/// </summary>
public class ResVersion
{
    public string AppVersionTxt = "0.0.0.0";
    public int AppVersionInt;
    public int ResVersionInt;

    public static int ToInt(string text)
    {
        int[] scale = { 10000000, 100000, 1000, 1 };
        string[] parts = text.Split('.');
        int v = 0;
        for (int i = 0; i < parts.Length && i < scale.Length; i++)
            v += int.Parse(parts[i]) * scale[i];
        return v;
    }
}
