// Stand-in for UnityEngine.Camera: keeps its settings and does the screen/world maths; renders nothing.
using System;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
    }

    public class Camera : Behaviour
    {
        float mAspect = -1f;

        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public RenderTexture targetTexture;

        // The enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject root in EngineLoop.RootObjects())
                {
                    foreach (Camera c in root.GetComponentsInChildren<Camera>())
                    {
                        if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                    }
                }
                return null;
            }
        }

        Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
            }
        }

        // Width over height of the view, unless set.
        public float aspect
        {
            get
            {
                if (mAspect > 0f) return mAspect;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { mAspect = value; }
        }

        public void Render() { }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        // The point on screen in pixels; z is its depth in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographic ? orthographicSize : local.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float x = local.x / (h * aspect) * 0.5f + 0.5f, y = local.y / h * 0.5f + 0.5f;
            Rect r = pixelRect;
            return new Vector3(r.x + x * r.width, r.y + y * r.height, local.z);
        }

        // The world point at the screen point, z units in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float h = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((v.x * 2f - 1f) * h * aspect, (v.y * 2f - 1f) * h, position.z);
            return transform.position + transform.rotation * local;
        }

        // From the near plane through the screen point: parallel rays for an orthographic camera,
        // rays from the eye for a perspective one. The camera's scale plays no part, as in Unity.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float x = v.x * 2f - 1f, y = v.y * 2f - 1f;
            Quaternion rot = transform.rotation;
            Vector3 eye = transform.position;
            if (orthographic)
            {
                Vector3 local = new Vector3(x * orthographicSize * aspect, y * orthographicSize, nearClipPlane);
                return new Ray(eye + rot * local, rot * Vector3.forward);
            }
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(x * tan * aspect, y * tan, 1f);
            return new Ray(eye + rot * (dir * nearClipPlane), rot * dir);
        }
    }
}
