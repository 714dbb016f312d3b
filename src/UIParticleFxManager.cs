//界面粒子特效的更新；窗口上的粒子由各自的UIPanelFxManager计时，这里没有要更新的
public class UIParticleFxManager
{
	/// <summary>
	/// The method has no body, so calling it every frame changes no state.
	/// </summary>
	public void OnUpdate()
	{
	}
}
