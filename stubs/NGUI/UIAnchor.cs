// Stand-in for NGUI's UIAnchor: keeps the camera it anchors to; nothing is laid out on a screen.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Camera uiCamera;
}
