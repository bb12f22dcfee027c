// Engine stand-in for UnityEngine.Camera: keeps its settings, finds Camera.main in the scene, and maps points
// between world, viewport and screen with a plain perspective projection (transform, fieldOfView, rect, Screen).
namespace UnityEngine
{
    /// <summary>
    /// Only Skybox exists here; Unity's CameraClearFlags also has SolidColor, Depth and Nothing.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // the first enabled camera tagged MainCamera in the scene
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllSceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                        if (c.enabled) return c;
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
        }

        private float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        private float Aspect { get { Rect p = pixelRect; return p.height == 0f ? 1f : p.width / p.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(0.5f + 0.5f * local.x / (z * TanHalf * Aspect), 0.5f + 0.5f * local.y / (z * TanHalf), local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float z = position.z;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * z * TanHalf * Aspect, (position.y - 0.5f) * 2f * z * TanHalf, z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }
    }
}
