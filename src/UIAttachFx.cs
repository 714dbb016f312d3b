/*
 * Pairs a particle instance with a countdown. Update subtracts elapsed time, and isTimeOut reports
 * true once remainTime reaches zero or below.
 */
using UnityEngine;
using FenteDex;
using T3StringManager;

public class UIAttachFx : IPooledObjSupporter
{
    public ParticleInstance particleInstance;
    public float remainTime;

    public void Clear()
    {
        particleInstance = null;
        remainTime = 0;
    }

    public void Reset()
    {
        particleInstance = null;
        remainTime = 0;
    }

    public void Update(float delta)
    {
        remainTime -= delta;
    }

    public bool isTimeOut()
    {
        return remainTime <= 0;
    }
}
