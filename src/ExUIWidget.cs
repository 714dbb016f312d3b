/*
 * Base widget that adds a shared emphasis effect, tween playback and activation helpers. A
 * template registered through InitBreathEffect is cloned lazily by EnableEmphasize and fitted over
 * the widget's first child sprite; after that the clone is only switched on and off. OnDestroy
 * hides the effect and then calls the subclass cleanup hook.
 */
using UnityEngine;

/*
 * 新增Widget类增加了一些闪光特效等function，所有的widget都派生于此类
 */

public class ExUIWidget : MonoBehaviour
{
	//大小
	public int width;
	public int height;

	public GameObject mEmphasiseEffect;

	protected static GameObject mStaticEffect;

	public static void InitBreathEffect(GameObject effectGo)
	{
		mStaticEffect = effectGo;
		if (mStaticEffect != null)
		{
			// The template is kept inactive, so its clones start inactive and are switched on only
			// in InitEmphasizeEffect and EnableEmphasize.
			mStaticEffect.SetActive(false);
		}
	}

	//copy特效
	protected GameObject GetEmphasizeClone()
	{
		if (mStaticEffect == null)
		{
			return null;
		}
		GameObject g = Instantiate(mStaticEffect) as GameObject;
		if (g == null)
		{
			return null;
		}
		g.name = this.gameObject.name + "_emEffect";
		InitEmphasizeEffect(ref g);
		return g;
	}

	//设定特效参数，如层级别和大小
	protected void InitEmphasizeEffect(ref GameObject effect)
	{
		if (effect == null)
		{
			return;
		}

		effect.SetActive(true);

		UISprite effectParent = this.gameObject.GetComponentInChildren<UISprite>();

		if (effectParent == null)
		{
			// The clone is destroyed and the caller's reference is cleared through ref, so
			// GetEmphasizeClone returns null and EnableEmphasize gives up.
			Destroy(effect);
			effect = null;
			return;
		}
		
		UIParticleSystem thisParticle = effect.GetComponentInChildren<UIParticleSystem>();
		
		if (thisParticle == null || thisParticle.width == 0 || thisParticle.height == 0)
		{
			Destroy(effect);
			effect = null;
			return;
		}
		
		effect.transform.parent = effectParent.transform.parent;

		thisParticle.depth = effectParent.depth + 1;
		
		effect.transform.localPosition = effectParent.gameObject.transform.localPosition;
		
		// Stretches the particle area to the sprite's size: a 200 by 50 sprite over a 100 by 100
		// particle system gives scale (2, 0.5, 1).
		effect.transform.localScale = new Vector3(((float)effectParent.width) / ((float)thisParticle.width), ((float)effectParent.height) / ((float)thisParticle.height), 1);
		
		thisParticle.pivot = effectParent.pivot;

		effect.SetActive(false);
	}
	
	//打开selected时调用此方法启动特效
	public void EnableEmphasize()
	{
		if (mEmphasiseEffect == null)
		{
			mEmphasiseEffect = GetEmphasizeClone();
			if (mEmphasiseEffect == null)
			{
				return;
			}
		}

		mEmphasiseEffect.SetActive(true);
	}

	//关闭selected时调用此方法关闭特效
	public void CancelEmphasize()
	{
		if (mEmphasiseEffect == null)
		{
			return;
		}

		mEmphasiseEffect.SetActive(false);
	}
	
	//使关联的动画播放
	protected void PlayTweenEffect(System.Collections.Generic.List<UITweener> tweenList)
	{
		if (tweenList == null)
		{
			return;
		}

		for (int i = 0, imax = tweenList.Count; i < imax; i++)
		{
			UITweener tween = tweenList[i];
			if (tween == null)
			{
				continue;
			}
			// Rewinding before Play(true) restarts each tween forward from its start, even if it
			// had already finished.
			tween.ResetToBeginning();
			tween.Play(true);
		}
	}

	void OnDestroy() {
		CancelEmphasize ();
		OnExWidgetDestroy ();
	}

	protected virtual void OnExWidgetDestroy() {

	}

	//是否可见
	public void Active(bool active) {
		if (gameObject == null) {
			return;
		}
		activeObj(this.gameObject, active);
	}

	protected void activeObj(GameObject go, bool active) {
		if (go == null) {
			return;
		}
		go.SetActive(active);
	}
}
