/// <summary>
/// One step of a head text's scaling: after mDuration it takes this scale and alpha.
/// </summary>
public class HeadBarScaleInfoData
{
    public float mDuration;
    public float mXScale = 1.0f;
    public float mYScale = 1.0f;
    public float mAlpha = 1.0f;
}
