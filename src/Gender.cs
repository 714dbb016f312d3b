/// <summary>
/// Player gender values: MALE is 0, FEMALE 1 and NONE 2.
/// </summary>
public enum Gender
{
    MALE = 0,
    FEMALE,
    NONE,
}
