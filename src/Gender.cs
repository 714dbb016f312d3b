public enum Gender
{
    NONE = 0,
    MALE,
    FEMALE,
}
