// Stand-in for Unity (UnityEngine): not the real engine. The orthographic Camera and the fixed Screen size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    /// <summary>Orthographic: orthographicSize is half the view height in world units; the view is
    /// centred on the camera and turned with it; screen y counts up from the bottom.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;

        /// <summary>The first active, enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

        /// <summary>Screen point (pixels; z = distance in front of the camera) to world point.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float u = UnitsPerPixel;
            Vector3 local = new Vector3((p.x - pixelWidth / 2f) * u, (p.y - pixelHeight / 2f) * u, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float u = UnitsPerPixel;
            return new Vector3(local.x / u + pixelWidth / 2f, local.y / u + pixelHeight / 2f, local.z);
        }

        /// <summary>A ray from the point on the near plane along the camera's view (+z unturned).</summary>
        public Ray ScreenPointToRay(Vector3 p) =>
            new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);

        /// <summary>Whether a world box (centre, size in x and y) overlaps what the camera shows.</summary>
        internal bool Sees(Bounds b)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * pixelWidth / pixelHeight;
            return b.max.x >= c.x - halfW && b.min.x <= c.x + halfW && b.max.y >= c.y - halfH && b.min.y <= c.y + halfH;
        }
    }
}
