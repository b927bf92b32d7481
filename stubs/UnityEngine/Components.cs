// Stands in for the Unity engine: renderers, animator, camera, particles, lights and 2D physics, as plain holders of the
// values the scripts set and read. Nothing is drawn and no physics is simulated.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public void SetTextureOffset(string propertyName, Vector2 offset) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
        /// <summary>
        /// Unity derives renderer bounds from the drawn sprite or mesh; here they are only the
        /// transform's position and lossy scale.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { }
        public void SetColors(Color start, Color end) { }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
        public float length { get { return 0f; } }
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
        public void SetTrigger(string name) { }
        /// <summary>
        /// The state is always empty, so IsName is false for any non-empty name and length is 0,
        /// unlike Unity's current state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = "" }; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        // The enabled camera tagged "MainCamera".
        public static Camera main
        {
            get { return Array.Find(FindObjectsOfType<Camera>(), c => c.CompareTag("MainCamera")); }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z);
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startDelay;
        public void Play() { }
    }

    public class Light : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        /// <summary>
        /// Ignores a BoxCollider2D's size and offset, which Unity's collider bounds take into
        /// account.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one, offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // No physics is simulated: a ray finds nothing.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D[0]; }
    }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public static void ForceUpdateCanvases() { }
    }
}
