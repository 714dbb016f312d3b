// Stand-in for NGUI's UIDrawCall: only its clipping kinds, which panels keep; nothing is drawn.
public static class UIDrawCall
{
    public enum Clipping { None, AlphaClip, SoftClip }
}
