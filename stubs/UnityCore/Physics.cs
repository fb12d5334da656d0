// Stand-in for Unity's Physics (box raycasts), BoxCollider, Camera (top-down), Screen, Input and RectTransformUtility: plain, no rendering.
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // An axis-aligned box: the transform's rotation is ignored.
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// Only BoxColliders are tested in this stub; Unity's Raycast also hits the other collider
        /// types.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hitInfo = default;
            foreach (var go in Engine._all)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (var c in go._components)
                {
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    var t = box.transform;
                    var mid = t.TransformPoint(box.center);
                    var half = Vector3.Scale(t.lossyScale, box.size) * 0.5f;
                    float near = float.NegativeInfinity, far = maxDistance;
                    for (var i = 0; i < 3 && near <= far; i++)
                    {
                        float o = Axis(ray.origin, i), d = Axis(ray.direction, i), m = Axis(mid, i), h = System.MathF.Abs(Axis(half, i));
                        if (System.MathF.Abs(d) < 1e-9f)
                        {
                            if (o < m - h || o > m + h) far = float.NegativeInfinity;
                            continue;
                        }
                        float a = (m - h - o) / d, b = (m + h - o) / d;
                        near = System.MathF.Max(near, System.MathF.Min(a, b));
                        far = System.MathF.Min(far, System.MathF.Max(a, b));
                    }
                    if (near < 0 || near > far) continue;
                    hitInfo = new RaycastHit { point = ray.GetPoint(near), distance = near, collider = box };
                    maxDistance = near;
                }
            }
            return hitInfo.collider is not null;
        }

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    // Looks straight down the -Y axis, orthographic: screen x -> world x, screen y -> world z,
    // screen z = height above the point. Its rotation is ignored.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (var b in Engine._behaviours)
                    if (b is Camera c && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        float Scale => Screen.height / 2f / orthographicSize;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(Screen.width / 2f + (p.x - c.x) * Scale, Screen.height / 2f + (p.z - c.z) * Scale, c.y - p.y);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var c = transform.position;
            return new Vector3(c.x + (s.x - Screen.width / 2f) / Scale, c.y - s.z, c.z + (s.y - Screen.height / 2f) / Scale);
        }

        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.down);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size in this stub, whatever the display; Unity reports the real screen
        /// or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    // UI is laid out in screen units: a point's world position on a canvas is its screen position
    // (x, y) on the plane of the rect. The camera argument is ignored.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }
}
