// Stand-in for NGUI's UITexture: a widget showing a texture; its colour and alpha are kept, nothing is drawn.
public class UITexture : UIWidget
{
}
