/// <summary>
/// The client's rotation tween, NGUI's TweenRotation.
/// </summary>
public class ExTweenRotation : TweenRotation
{
}
