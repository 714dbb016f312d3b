/// <summary>
/// One top-up offer of the charge config: price in RMB, the yuanbao (BlueDiamond) it gives, and
/// the store's codes for it.
/// </summary>
public class ChargeInfo
{
    public string Name;
    public string Info;
    public int RMB;
    public int BlueDiamond;
    public int DouDou;
    public string BICode;
    public string Code;
    public string Feename;
}
