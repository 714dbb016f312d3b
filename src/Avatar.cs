/*
 * Renders a character into an off-screen square texture through its own orthographic camera and
 * hands the result out on a material. Init runs InitCamera first, which creates the shader
 * material, a 300x300 render texture and a camera kept across scene loads, each only if missing.
 * Init then records the character's world position and places the camera with SetFullCamera.
 * GetFullAvatar renders one frame on demand and binds the texture as the material's main texture,
 * and Clear destroys the texture, material and camera so a later Init rebuilds them.
 */
using UnityEngine;

public class Avatar
{

    /// <summary>
    /// World position of the character captured by Init; SetFullCamera adds it to a
    /// CameraRenderProperty offset.
    /// </summary>
    private Vector3 ObjPos = Vector3.zero;

    public Avatar()
    {
        
    }
    #region avatar image

    private Material FullAvatarMat;
    private RenderTexture mFullRenderTexture;
    private Camera FullAvatarCam;

    /// <summary>
    /// Null until InitCamera has built the camera, and again after Clear.
    /// </summary>
    public Camera AvatarCamera
    {
        get { return FullAvatarCam; }
    }
    private Material mAvatarMat;
    private RenderTexture mRenderTexture;
    private Camera mAvatarCam;
    #endregion
    /// <summary>
    /// The camera's target texture is detached before its object is destroyed, and the active
    /// render target is reset so the destroyed texture is not left bound.
    /// </summary>
    public void Clear()
    {
        GameObject.Destroy(mFullRenderTexture);
        mFullRenderTexture = null;
        GameObject.Destroy(FullAvatarMat);
        FullAvatarMat = null;
        RenderTexture.active = null;
        if (FullAvatarCam != null)
        {
            FullAvatarCam.targetTexture = null;
            GameObject.Destroy(FullAvatarCam.gameObject);
            FullAvatarCam = null;
        }
    }

    /// <summary>
    /// Returns false only for a null character; the result of InitCamera is not checked, so a
    /// missing shader still returns true and GetFullAvatar then returns null.
    /// </summary>
    public bool Init(GameObject characterObj, int layer)
    {
        if (characterObj == null)
        {
            return false;
        }
        InitCamera(layer);

        // Must precede SetFullCamera, which reads ObjPos.
        ObjPos = characterObj.transform.position;
        SetFullCamera(characterObj);

        return true;
    }
    //全身
    public Material GetFullAvatar()
    {
        RenderTexture.active = mFullRenderTexture;

        // Null when InitCamera never produced the camera or material, or after Clear.
        if (FullAvatarCam == null || FullAvatarMat == null)
        {
            return null;
        }
        // Draws a single frame into mFullRenderTexture, the camera's target since InitCamera.
        FullAvatarCam.Render();
        FullAvatarMat.SetTexture("_MainTex", mFullRenderTexture);
        return FullAvatarMat;
    }

    public void SetFullCamera(GameObject characterObj)
    {
        if (FullAvatarCam == null)
        {
            return;
        }
        // Reset to the world origin first so nothing from a previous character carries over.
        FullAvatarCam.transform.position = Vector3.zero;
        FullAvatarCam.transform.rotation = Quaternion.identity;


        CameraRenderProperty crProperty = characterObj.GetComponent<CameraRenderProperty>();
        if (crProperty)
        {
            FullAvatarCam.transform.parent = characterObj.transform;
            // World-space placement: a character at (10,0,5) with FullCameraPos (0,1,3) puts the
            // camera at (10,1,8).
            FullAvatarCam.transform.position = crProperty.FullCameraPos + ObjPos;
            FullAvatarCam.transform.rotation = crProperty.FullCameraRot;
            FullAvatarCam.orthographicSize = crProperty.FullCameraOrthoGraphicSize;

        }
        else
        {
            FullAvatarCam.transform.parent = characterObj.transform;
            // Without a property the camera sits 2 units in front of the character and is turned
            // 180 degrees about Y so it looks back at it.
            FullAvatarCam.transform.localPosition = Vector3.forward * 2.0f;
            FullAvatarCam.orthographicSize = 0.5f;
            FullAvatarCam.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
    }
    /// <summary>
    /// Aspect 1 matches the square render texture; the culling mask keeps only one layer, so layer
    /// 8 gives 1 &lt;&lt; 8 = 256.
    /// </summary>
    public void InitializeCamera(ref Camera camera, Color color, int layer, float orthographicSize)
    {
        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = color;
        camera.orthographic = true;
        camera.aspect = 1.0f;
        camera.cullingMask = 1 << layer;
        camera.orthographicSize = orthographicSize;
        camera.nearClipPlane = 0.0f;
    }
    /// <summary>
    /// Each resource is built only if missing, so repeated calls reuse them; an existing camera
    /// just gets its culling mask moved to the new layer.
    /// </summary>
    public bool InitCamera(int layer)
    {

        if (FullAvatarMat == null)
        {
            // The material is made first, so a missing shader returns false before any texture or
            // camera exists.
            Shader ObjShader = Shader.Find("T3/Custom/HeadMask");
            if (ObjShader == null)
            {
                return false;
            }
            FullAvatarMat = new Material(ObjShader);
            if (FullAvatarMat == null)
            {
                return false;
            }

        }

        if (mFullRenderTexture == null)
        {
            // 300x300 pixels with a 16-bit depth buffer, stored at 4 bits per colour channel.
            mFullRenderTexture = new RenderTexture(300, 300, 16);
            mFullRenderTexture.format = RenderTextureFormat.ARGB4444;
        }
        //全身头像渲染相机
        if (FullAvatarCam == null)
        {
            GameObject tempGameObject = new GameObject("FullAvatarCam");
            tempGameObject.AddComponent(typeof(Camera));

            // Survives scene loads; only Clear destroys it.
            GameObject.DontDestroyOnLoad(tempGameObject);
            FullAvatarCam = tempGameObject.camera;

            // White with zero alpha, so pixels the character does not cover stay transparent.
            Color clearColor = Color.white;
            clearColor.a = 0.0f;
            // The 0.85 size is replaced by SetFullCamera when Init runs it.
            InitializeCamera(ref FullAvatarCam, clearColor, layer, 0.85f);
            FullAvatarCam.targetTexture = mFullRenderTexture;
        }
        else
        {
            FullAvatarCam.cullingMask = 1 << layer;
        }

        return true;
    }
}
