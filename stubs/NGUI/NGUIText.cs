// Stand-in for NGUI's NGUIText: the symbol (emoticon) style that labels keep.
public static class NGUIText
{
    public enum SymbolStyle { None, Uncolored, Colored }
}
