using System.Collections.Generic;
using UnityEngine;
using FenteDex;

/// <summary>
/// Makes particle effects from their prefabs and destroys the ones given back once their time is
/// out.
/// </summary>
public class FxManager : Singleton<FxManager>
{
    private class TimedFx
    {
        public ParticleInstance Fx;
        public float TimeLeft;
    }

    private List<TimedFx> mTimedFx = new List<TimedFx>();

    public ParticleInstance CreateParticleInstance(string name, Vector3 pos, int weight, bool hide)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        ParticleResourceData data = ParticleManager.instance.GetParticleResourceData(name);
        GameObject prefab = data == null ? null : Resources.Load(data.mParticlePrefab) as GameObject;
        GameObject obj = prefab == null ? new GameObject(name) : Object.Instantiate(prefab) as GameObject;
        obj.transform.position = pos;
        obj.SetActive(!hide);
        return new ParticleInstance(obj);
    }

    /// <summary>
    /// Plays an effect at pos for lifeTime seconds.
    /// </summary>
    public ParticleInstance InstantFx(string name, Vector3 pos, float lifeTime)
    {
        ParticleInstance fx = CreateParticleInstance(name, pos, 10, false);
        if (fx != null)
        {
            fx.Play();
            AddFX(fx, lifeTime);
        }
        return fx;
    }

    /// <summary>
    /// Gives an effect back: it is stopped, if asked, and destroyed after timeOut seconds.
    /// </summary>
    public void AddFX(ParticleInstance fx, float timeOut = 0, bool stop = true)
    {
        if (fx == null || fx.Empty())
        {
            return;
        }
        if (stop)
        {
            fx.Stop();
        }
        TimedFx timed = new TimedFx();
        timed.Fx = fx;
        timed.TimeLeft = timeOut;
        mTimedFx.Add(timed);
    }

    public void Update(float deltaTime)
    {
        for (int i = mTimedFx.Count - 1; i >= 0; --i)
        {
            TimedFx timed = mTimedFx[i];
            timed.TimeLeft -= deltaTime;
            if (timed.TimeLeft <= 0)
            {
                if (timed.Fx.InstanceObject != null)
                {
                    Object.Destroy(timed.Fx.InstanceObject);
                }
                timed.Fx.InstanceObject = null;
                mTimedFx.RemoveAt(i);
            }
        }
    }

    public bool IsLQDeviceToShutDownFx()
    {
        return HardWareQuality.IsVeryLowQuality();
    }

    public bool IsSyncFxUp()
    {
        return !HardWareQuality.GetHideFX();
    }

    public bool IsSceneFxUp()
    {
        return !HardWareQuality.GetHideFX();
    }

    /// <summary>
    /// The user's own effects weigh most, other players' next, the rest least.
    /// </summary>
    public int GetEntityTypeFxWeight(EntityType type)
    {
        switch (type)
        {
            case EntityType.User:
                return 10;
            case EntityType.Player:
                return 5;
            default:
                return 1;
        }
    }
}
