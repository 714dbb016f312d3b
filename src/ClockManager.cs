/*
 * Holds the countdown seconds, minus one until CountDown sets them, and opens the clock window.
 */
using FenteDex;

//开战倒计时：UIClock（PCl_Clock）每帧减少mCounter，显示每一秒
public class ClockManager : Singleton<ClockManager>
{
	public float mCounter = -1;

	public void CountDown(int count)
	{
		mCounter = count;
		GameUIManager.instance.ShowWindow("PCl_Clock", true);
	}
}
