// Stand-in for the iTween plug-in: ScaleTo and ShakePosition move a transform over time, one component per animation.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    bool mShake;
    bool mStarted;
    float mTime = 1f;
    float mDelay;
    float mElapsed;
    string mEase = "easeOutExpo";
    Vector3 mStart;
    /// <summary>The end scale, or the shake's amount on each axis.</summary>
    Vector3 mEnd;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            h[args[i]] = args[i + 1];
        }
        return h;
    }

    /// <summary>Keys: scale, time, delay, easetype (linear, easeInExpo; default easeOutExpo).</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args);
        t.mEnd = (Vector3)args["scale"];
    }

    /// <summary>Keys: x, y, z (amounts), time, delay. The shake fades out and the position comes back.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        iTween t = Launch(target, args);
        t.mShake = true;
        t.mEnd = new Vector3(Number(args, "x", 0f), Number(args, "y", 0f), Number(args, "z", 0f));
    }

    static iTween Launch(GameObject target, Hashtable args)
    {
        iTween t = target.AddComponent<iTween>();
        t.mTime = Number(args, "time", 1f);
        t.mDelay = Number(args, "delay", 0f);
        if (args["easetype"] is string)
        {
            t.mEase = (string)args["easetype"];
        }
        return t;
    }

    static float Number(Hashtable args, string key, float defaultValue)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : defaultValue;
    }

    void Update()
    {
        mDelay -= Time.deltaTime;
        if (mDelay > 0f)
        {
            return;
        }
        if (!mStarted)
        {
            mStarted = true;
            mStart = mShake ? transform.localPosition : transform.localScale;
        }
        mElapsed += Time.deltaTime;
        float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;
        if (mShake)
        {
            Vector3 r = new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
            transform.localPosition = t < 1f ? mStart + Vector3.Scale(mEnd, r) * (1f - t) : mStart;
        }
        else
        {
            transform.localScale = mStart + (mEnd - mStart) * Ease(t);
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    float Ease(float t)
    {
        switch (mEase)
        {
            case "linear":
                return t;
            case "easeInExpo":
                return t <= 0f ? 0f : (float)Math.Pow(2.0, 10.0 * (t - 1f));
            default:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
        }
    }
}
