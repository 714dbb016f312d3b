namespace Common
{
    /// <summary>
    /// The state of a pet in a pet house; 0 is a grown pet.
    /// </summary>
    public enum PetState
    {
        Hatch = 1,
    }
}
