/*
 * Callback type that receives one bool value and returns nothing.
 */
namespace Common
{
    public delegate void BoolDelegate(bool value);
}
