// Stand-in for NGUI's UICamera: the event state that callers read, and NGUI's event messages sent to objects.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public GameObject current;
        public GameObject pressed;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    static List<UICamera> mList = new List<UICamera>();

    public static Vector2 lastTouchPosition = Vector2.zero;
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;

    public LayerMask eventReceiverMask = -1;
    public float rangeDistance = -1f;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    /// <summary>The camera of the first UI camera, the one that handles the mouse.</summary>
    public static Camera mainCamera { get { return mList.Count > 0 ? mList[0].cachedCamera : null; } }

    void Awake()
    {
        mList.Add(this);
        if (currentCamera == null)
        {
            currentCamera = cachedCamera;
        }
    }

    void OnDestroy()
    {
        mList.Remove(this);
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Stand-in only (the Player's `click`): a tap on go as NGUI's camera delivers it: the touch
    /// hovers go, OnPress(true), OnPress(false), then OnClick unless a handler set the touch's
    /// clickNotification to None. currentTouch describes the touch meanwhile, as in NGUI.
    /// </summary>
    public static void Click(GameObject go)
    {
        if (mainCamera != null)
        {
            currentCamera = mainCamera;
            lastTouchPosition = currentCamera.WorldToScreenPoint(go.transform.position);
        }
        Input.ClickMouseButton(0);
        MouseOrTouch touch = new MouseOrTouch();
        touch.pos = lastTouchPosition;
        touch.current = go;
        touch.pressed = go;
        currentTouch = touch;
        hoveredObject = go;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        if (touch.clickNotification != ClickNotification.None)
        {
            Notify(go, "OnClick", null);
        }
        currentTouch = null;
    }
}
