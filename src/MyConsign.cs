using ZenraLix;

/// <summary>
/// One of the player's own consignments: what is offered at which price, whether it has sold, and
/// the server time (seconds) it is offered until.
/// </summary>
public class MyConsign
{
    public ulong _ConsignId;
    public uint _SheetId;
    public uint _Quantity;
    public int _Price;
    public bool _Sold;
    public uint _EndTime;

    public void Serial(ref BitMemStream stream)
    {
        stream.SerialUInt64(ref _ConsignId);
        stream.Serial(ref _SheetId);
        stream.Serial(ref _Quantity);
        stream.Serial(ref _Price);
        stream.Serial(ref _Sold);
        stream.Serial(ref _EndTime);
    }
}
