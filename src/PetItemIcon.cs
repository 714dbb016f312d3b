/// <summary>
/// The icon of a pet or item in the pet and item windows, an icon with its quality frame.
/// </summary>
public class PetItemIcon : UIIconBase
{
}
