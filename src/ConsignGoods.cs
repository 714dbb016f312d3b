using ZenraLix;

/// <summary>
/// A consignment for sale to the player: Quantity of the item sheet SheetId at Price.
/// </summary>
public class ConsignGoods
{
    public ulong _ConsignId;
    public uint _SheetId;
    public uint _Quantity;
    public int _Price;

    public void Serial(ref BitMemStream stream)
    {
        stream.SerialUInt64(ref _ConsignId);
        stream.Serial(ref _SheetId);
        stream.Serial(ref _Quantity);
        stream.Serial(ref _Price);
    }
}
