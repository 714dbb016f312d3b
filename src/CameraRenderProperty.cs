using UnityEngine;

/// <summary>
/// Set on a character model: where the full-body portrait camera stands (offset from the
/// character) and how much it shows.
/// </summary>
public class CameraRenderProperty : MonoBehaviour
{
    public Vector3 FullCameraPos;
    public Quaternion FullCameraRot = Quaternion.identity;
    public float FullCameraOrthoGraphicSize = 0.85f;
}
