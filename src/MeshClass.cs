/// <summary>
/// One model a player can choose (a hairstyle), with the name shown for it.
/// </summary>
public class MeshClass
{
    public string ShowName = string.Empty;
}
