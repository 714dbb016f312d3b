using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main camera following the user from above, at the angle of its sight; effect engines add
/// offsets to it and the shake moves it up and down.
/// </summary>
public class SmoothCameraAdvanced : MonoBehaviour
{
    public enum CameraSight
    {
        Default = 0,
        RightTop,
        LeftTop,
    }

    public delegate void FetchCamOffset(out Vector3 offset);

    private static SmoothCameraAdvanced msInstance;

    public static Transform Target;

    /// <summary>
    /// Whether the user may turn the camera (off during story scenes).
    /// </summary>
    public static bool mControlActive = true;

    public CameraSight SightType = CameraSight.Default;
    public float Distance = 12.0f;
    public float Height = 10.0f;

    public float Amplitude;
    public float AmpAcceleration;
    public float Cycle;
    public float CycleCount;
    public float Delay;

    private List<FetchCamOffset> mEffectors = new List<FetchCamOffset>();
    private float mShakeTime = -1;

    public static SmoothCameraAdvanced Instance
    {
        get
        {
            if (msInstance == null)
            {
                // A scene without a camera of its own gets the following camera.
                Camera cam = Camera.main ?? new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
                msInstance = cam.gameObject.GetComponent<SmoothCameraAdvanced>() ?? cam.gameObject.AddComponent<SmoothCameraAdvanced>();
            }
            return msInstance;
        }
    }

    public void OnInit()
    {
        mEffectors.Clear();
        mShakeTime = -1;
    }

    public void SetCameraTransfom(Transform target)
    {
        Target = target;
    }

    public bool RegisterCamearEffector(FetchCamOffset effector)
    {
        if (effector == null || mEffectors.Contains(effector))
        {
            return false;
        }
        mEffectors.Add(effector);
        return true;
    }

    public void UnRegisterCameraEffector(FetchCamOffset effector)
    {
        mEffectors.Remove(effector);
    }

    /// <summary>
    /// GM: "distance height".
    /// </summary>
    public void changeCameraData(string args)
    {
        string[] values = (args ?? string.Empty).Split(new char[] { ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
        float value;
        if (values.Length > 0 && float.TryParse(values[0], out value))
        {
            Distance = value;
        }
        if (values.Length > 1 && float.TryParse(values[1], out value))
        {
            Height = value;
        }
    }

    /// <summary>
    /// Starts the shake set by Amplitude, Cycle, CycleCount and AmpAcceleration.
    /// </summary>
    public void PlayEffect()
    {
        mShakeTime = 0;
    }

    public void OnUpdate()
    {
        if (Target == null)
        {
            return;
        }
        float angle = SightType == CameraSight.RightTop ? 45.0f : (SightType == CameraSight.LeftTop ? -45.0f : 0.0f);
        Vector3 back = Quaternion.Euler(0, angle, 0) * -Vector3.forward;
        Vector3 pos = Target.position + back * Distance + Vector3.up * Height;
        for (int i = 0; i < mEffectors.Count; ++i)
        {
            Vector3 offset;
            mEffectors[i](out offset);
            pos += offset;
        }
        if (mShakeTime >= 0 && Cycle > 0)
        {
            mShakeTime += Time.deltaTime;
            if (mShakeTime >= Delay + Cycle * CycleCount)
            {
                mShakeTime = -1;
            }
            else if (mShakeTime >= Delay)
            {
                float t = mShakeTime - Delay;
                pos.y += (Amplitude + AmpAcceleration * t) * Mathf.Sin(t / Cycle * 2 * Mathf.PI);
            }
        }
        transform.position = pos;
        transform.rotation = Quaternion.LookRotation(Target.position - pos);
    }
}
