using UnityEngine;

/// <summary>
/// The sight that a scene's camera is set to (a SmoothCameraAdvanced.CameraSight).
/// </summary>
public class CameraState : MonoBehaviour
{
    public int SightType;
}
