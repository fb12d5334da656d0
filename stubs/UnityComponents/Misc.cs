// Stand-in for Unity's Sprite, Renderer, CharacterController and Gizmos: plain, no rendering.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(string name) { return new Sprite { name = name }; }
    }

    public class Renderer : Component
    {
    }

    public class CharacterController : Component
    {
        /// <summary>
        /// Moves the transform by the full motion with no collision, unlike Unity, which stops it
        /// at colliders.
        /// </summary>
        public void Move(Vector3 motion) { transform.position += motion; }

        public bool SimpleMove(Vector3 speed)
        {
            speed.y = 0f;
            transform.position += speed * Time.deltaTime;
            return true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
