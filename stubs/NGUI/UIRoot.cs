// Stand-in for NGUI's UIRoot: scales the UI to its manual height; mScale is UI units per screen pixel.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static float mScale = 1f;

    public int manualHeight = 720;

    void Awake()
    {
        Update();
    }

    void Update()
    {
        if (manualHeight > 0 && Screen.height > 0)
        {
            mScale = (float)manualHeight / Screen.height;
            float s = 2f / manualHeight;
            transform.localScale = new Vector3(s, s, s);
        }
    }
}
