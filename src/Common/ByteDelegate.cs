/*
 * Callback type that receives one byte value and returns nothing.
 */
namespace Common
{
    public delegate void ByteDelegate(byte value);
}
