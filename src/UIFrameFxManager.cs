//界面帧动画特效的更新；帧动画（UIExFrameASprite）各自按帧播放，这里没有要更新的
public class UIFrameFxManager
{
	/// <summary>
	/// Has an empty body, so calling it each frame does nothing.
	/// </summary>
	public void OnUpdate()
	{
	}
}
