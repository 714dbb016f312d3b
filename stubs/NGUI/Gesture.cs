// Stand-in for EasyTouch's Gesture: where a touch gesture started, where it is and how far it moved last.
using UnityEngine;

public class Gesture
{
    public Vector2 startPosition;
    public Vector2 position;
    public Vector2 deltaPosition;
}
