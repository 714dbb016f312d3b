// Stand-in for NGUI's UILabel: keeps text and style, draws nothing.
using UnityEngine;

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    public string text = "";
    public UIFont font;
    public int fontSize = 16;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public NGUIText.SymbolStyle symbolStyle = NGUIText.SymbolStyle.Uncolored;
    public int maxLineCount;

    public UIFont bitmapFont { get { return font; } set { font = value; } }

    /// <summary>NGUI 2's name: a multi-line label has no line limit, a single-line one has one line.</summary>
    public bool multiLine { get { return maxLineCount != 1; } set { maxLineCount = value ? 0 : 1; } }
}
