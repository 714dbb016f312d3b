/*
 * Plays UI particle effects and returns them after a lifetime. PlayParticle creates a particle at
 * a UI object or a given transform and wraps it in a pooled UIAttachFx. It returns the wrapper's
 * hash code as the effect id. Update ticks the wrappers about every half second and moves expired
 * ones to mFxToRemove. ClearDirtyFx detaches each listed particle, returns the wrapper to the
 * static pool shared by every manager and hands the particle to FxManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;

public class UIAttachFx : IDisposable
{
	public ParticleInstance particleInstance = null;
	public float remainTime = 0.0f;

	public void Update(float tickTime)
	{
		// A looping effect's float.MaxValue does not change when about 0.5 is subtracted, since
		// that step is far below float precision at that size, so it never times out here.
		if (remainTime > 0.0f)
		{
			remainTime -= tickTime;
			return;
		}
	}

	public bool isTimeOut()
	{
		if (remainTime < 0.0f)
			return true;

		return false;
	}

	#region IDisposable_pattern
	public void Dispose()
	{
		this.Clear();
	}

	#endregion

	public void Clear()
	{
		remainTime = 0.0f;
		particleInstance = null;
	}

};

public class UIPanelFxManager : MonoBehaviour 
{
	static protected float UIFXManagerUpdateInternal = 0.5f;

	protected static ObjectPool UIAttachFxPool = null;

	protected List<UIAttachFx> mAttachFxs = null;
	protected List<UIAttachFx> mFxToRemove = null; 

	protected float mUpdateDecimals = 0.0f;

	/// <summary>
	/// The pool is created on first rent. A null from RentObject is passed on, and PlayParticle
	/// then releases its particle and returns 0.
	/// </summary>
	protected UIAttachFx RentAttachFx()
	{
        if (UIAttachFxPool == null)
        {
            UIAttachFxPool = new ObjectPool();
			UIAttachFxPool.Initialize(typeof(UIAttachFx), null, 16, 128);
        }

        object attachFx = UIAttachFxPool.RentObject();
        if (attachFx == null)
            return null;

        return attachFx as UIAttachFx;
    }

	protected void GiveBackAttachFx(UIAttachFx fx)
	{
		if (fx == null)
			return;

		fx.Clear();

		if (UIAttachFxPool == null)
			return;

        // The pool takes back an object by its hash code, which is the same value PlayParticle
        // hands out as the effect id.
        UIAttachFxPool.GiveBackObject(fx.GetHashCode());
	}

	void Awake()
	{
		mAttachFxs = new List<UIAttachFx>();
		mFxToRemove = new List<UIAttachFx>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Frame deltas accumulate until at least UIFXManagerUpdateInternal seconds have passed.
		// For example, frames of 0.2 s run the tick on the third frame, with updateTime 0.6.
		mUpdateDecimals += Time.deltaTime;
		if (mUpdateDecimals < UIFXManagerUpdateInternal)
			return;

		float updateTime = mUpdateDecimals;
		mUpdateDecimals = 0.0f;

		if (mAttachFxs == null)
			return;

		if (mFxToRemove == null)
			mFxToRemove = new List<UIAttachFx>();

		// Tick
		for (int i = mAttachFxs.Count - 1; i >= 0; i--)
		{
            if (mAttachFxs[i] == null)
                continue;

			mAttachFxs[i].Update(updateTime);

			if (mAttachFxs[i].isTimeOut())
			{	
				mFxToRemove.Add(mAttachFxs[i]);
				// Removing while walking backwards keeps the indices of the entries still to visit
				// unchanged.
				mAttachFxs.RemoveAt(i);
			}
		}

		ClearDirtyFx();

	}

	private void ClearAllFx()
	{
		if (mAttachFxs != null)
		{
			mFxToRemove.AddRange(mAttachFxs);
			mAttachFxs.Clear();
		}


		ClearDirtyFx();
	}

	protected void ClearDirtyFx()
	{
		// Remove and reset
		for (int i = mFxToRemove.Count - 1; i >= 0; i--)
		{
			UIAttachFx fx = mFxToRemove[i];
			mFxToRemove.RemoveAt(i);

			if (fx == null)
				continue;

			// The particle is read before fx.Clear, because Clear nulls the reference.
			// FxManager.AddFX receives the particle even when it is null.
			ParticleInstance particleInstance = fx.particleInstance;

			if (particleInstance != null)
			{
				particleInstance.UnParent();
				particleInstance.Scale = Vector3.one;
			}

			fx.Clear();

			GiveBackAttachFx(fx);

			Singleton<FxManager>.GetInstance().AddFX(particleInstance);
		}
	}

	void OnDestroy()
	{
		ClearAllFx();

		mAttachFxs = null;
		mFxToRemove = null;
	}


	public void StopParticle(int Id)
	{

		if (mAttachFxs == null)
			return;

		for (int i = 0; i < mAttachFxs.Count; i++)
		{
			// Ids are wrapper hash codes. Only the first match is stopped, and its particle is
			// released at once rather than at the next tick.
			if (mAttachFxs[i] == null || mAttachFxs[i].GetHashCode() != Id)
				continue;

			UIAttachFx fx = mAttachFxs[i];
			mAttachFxs.RemoveAt(i);

			if (mFxToRemove == null)
				mFxToRemove = new List<UIAttachFx>();

			mFxToRemove.Add(fx);

			ClearDirtyFx();

			break;
		}

	}

	public int PlayParticle(string name,UnityEngine.Transform parent = null)
	{
        try
        {
            UIEffectInfo uiEffectInfo = Singleton<GameUIEffectsManager>.GetInstance().GetUIEffectInfo(name);
            if (uiEffectInfo == null)
                return 0;

            Transform relatedTransform = null;

			// With the force flag and a named UI object, the particle attaches to that child of
			// window mUIName. If the window or child is missing, the transform stays null, so the
			// particle spawns at the world origin without a parent.
			if (Convert.ToBoolean(uiEffectInfo.mForceUseUIObj) && (uiEffectInfo.mUIObj != null))
            {
				GameUIPanelBase uiWindow  = GameUIManager.instance.GetWindow(uiEffectInfo.mUIName);
				if (uiWindow != null)
				{
					GameObject relateObj = ObjectCommon.GetChild(uiWindow.gameObject, uiEffectInfo.mUIObj);

					if (relateObj != null)
					{
						relatedTransform = relateObj.transform;
					}
				}
            }
            else
            {
                 relatedTransform = parent == null ? gameObject.transform : parent;
            }

            Vector3 relatedPos = relatedTransform == null ? Vector3.zero : relatedTransform.position;

            ParticleInstance inst = Singleton<FxManager>.GetInstance().CreateParticleInstance(uiEffectInfo.mEffectsName, relatedPos, 10, false);
            if (inst == null)
                return 0;

            UIAttachFx uiParticle = RentAttachFx();
			if (uiParticle == null)
			{
				Singleton<FxManager>.GetInstance().AddFX(inst);
				return 0;
			}
			
            uiParticle.particleInstance = inst;
            if (Convert.ToBoolean(uiEffectInfo.mIsLoop))
            {
                // Looping effects end only through StopParticle or destruction. Other effects get
                // 5 seconds, which is checked at the half-second ticks.
                uiParticle.remainTime = float.MaxValue;
            }
            else
            {
                uiParticle.remainTime = 5;
            }


            int UILayer = LayerMask.NameToLayer("UI");
            if (inst.GetLayer() != UILayer)
                inst.SetLayer(UILayer);
            inst.Parent(relatedTransform);
            inst.Scale = Vector3.one;

            Vector3 offset;
            offset = new Vector3();
            // Offsets are compared as text, so only an exact "0" counts as zero. Other values are
            // parsed with the invariant culture and added to the current local position; when all
            // three are "0", the local position becomes the origin.
            if (uiEffectInfo.mOffsetX != "0" || uiEffectInfo.mOffsetY != "0" || uiEffectInfo.mOffsetZ != "0")
            {
                offset = new Vector3(inst.LocalPos.x + float.Parse(uiEffectInfo.mOffsetX, System.Globalization.CultureInfo.InvariantCulture),
                    inst.LocalPos.y + float.Parse(uiEffectInfo.mOffsetY, System.Globalization.CultureInfo.InvariantCulture),
                    inst.LocalPos.z + float.Parse(uiEffectInfo.mOffsetZ, System.Globalization.CultureInfo.InvariantCulture));
            }


            inst.LocalPos = offset;

            inst.Play();

            mAttachFxs.Add(uiParticle);
			
            return uiParticle.GetHashCode();

        }
        catch (Exception e)
        {

            // Any exception, including a failed offset parse, is logged and reported as id 0.
            Debug.LogWarning(e);
        }

        return 0;
	}

}
