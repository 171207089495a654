// Stand-in for UnityEngine.Camera (Unity engine): orthographic and perspective projection from the camera's
// transform (looking along its +z, screen origin bottom-left, pixels of its viewport rect on the Screen or on its
// target texture). After LateUpdate every enabled camera on an active object sends OnPostRender to the enabled
// MonoBehaviours of its own GameObject (Engine.AfterLateUpdate), in depth order.
// Serialized as Unity names them: m_Orthographic, m_OrthographicSize, m_FieldOfView, m_NearClipPlane,
// m_Depth, m_DepthTextureMode.
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    public partial class Camera : Behaviour
    {
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] float m_FieldOfView = 60f;
        [SerializeField] float m_NearClipPlane = 0.3f;
        [SerializeField] float m_Depth;
        [SerializeField] DepthTextureMode m_DepthTextureMode;
        Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
        RenderTexture m_TargetTexture;

        static Camera()
        {
            Engine.AfterLateUpdate += PostRenderAll;
        }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                return FindObjectsOfType<Camera>().FirstOrDefault(c => c.IsLive && c.gameObject.CompareTag("MainCamera"));
            }
        }

        bool IsLive { get { return enabled && gameObject.activeInHierarchy; } }

        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
        public float depth { get { return m_Depth; } set { m_Depth = value; } }
        public DepthTextureMode depthTextureMode { get { return m_DepthTextureMode; } set { m_DepthTextureMode = value; } }
        public RenderTexture targetTexture { get { return m_TargetTexture; } set { m_TargetTexture = value; } }

        // Normalized viewport rect, clamped to 0..1 as Unity.
        public Rect rect
        {
            get { return m_Rect; }
            set
            {
                float xMin = Mathf.Clamp01(value.xMin), yMin = Mathf.Clamp01(value.yMin);
                m_Rect = Rect.MinMaxRect(xMin, yMin, Mathf.Clamp(value.xMax, xMin, 1f), Mathf.Clamp(value.yMax, yMin, 1f));
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
                float h = m_TargetTexture != null ? m_TargetTexture.height : Screen.height;
                return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
        }

        // Half size of the view at distance z along the camera's forward axis.
        Vector2 HalfExtents(float z)
        {
            float halfHeight = m_Orthographic ? m_OrthographicSize : z * Mathf.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            Vector2 half = HalfExtents(local.z);
            Rect r = pixelRect;
            float nx = half.x != 0f ? local.x / half.x : 0f;
            float ny = half.y != 0f ? local.y / half.y : 0f;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
        }

        // z of the point is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float nx = (position.x - r.x) / r.width * 2f - 1f;
            float ny = (position.y - r.y) / r.height * 2f - 1f;
            Vector2 half = HalfExtents(position.z);
            Transform t = transform;
            return t.position + t.rotation * new Vector3(nx * half.x, ny * half.y, position.z);
        }

        // Starts on the near plane: straight along forward when orthographic, from the eye when perspective.
        public Ray ScreenPointToRay(Vector3 position)
        {
            position.z = m_NearClipPlane;
            Vector3 origin = ScreenToWorldPoint(position);
            Vector3 direction = m_Orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, direction);
        }

        static void PostRenderAll()
        {
            foreach (var cam in FindObjectsOfType<Camera>().Where(c => c.enabled).OrderBy(c => c.m_Depth).ToList())
            {
                if (cam != null && cam.IsLive) World.SendToObject(cam.gameObject, "OnPostRender");
            }
        }
    }
}
