// Stand-in for the Unity engine, not Unity: camera and visibility, renderers, meshes, sound and
// animation as plain holders (no picture, no sound). See shared/STANDIN.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main => GameObject.Find("Main Camera")?.GetComponent<Camera>();

        static float Aspect => (float)Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * Aspect,
                c.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }

        /// <summary>After each frame: OnBecameVisible/OnBecameInvisible to rendered objects that
        /// enter or leave the main camera's view.</summary>
        internal static void UpdateVisibility()
        {
            var cam = main;
            if (cam == null) return;
            var c = cam.transform.position;
            float halfHeight = cam.orthographicSize, halfWidth = halfHeight * Aspect;
            foreach (var go in Engine.Live().ToList())
            {
                var box = Renderer.Box(go);
                if (box == null) continue;
                var b = box.Value;
                bool seen = b.xMax >= c.x - halfWidth && b.xMin <= c.x + halfWidth && b.yMax >= c.y - halfHeight && b.yMin <= c.y + halfHeight;
                if (seen == go.visible) continue;
                go.visible = seen;
                Engine.SendToObject(go, seen ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }
    }

    public class Renderer : Component
    {
        /// <summary>The rendered box: a mesh's vertices, else a sprite's collider or position;
        /// null when nothing is rendered (no renderer, or a mesh renderer with no mesh).</summary>
        internal static Rect? Box(GameObject go)
        {
            var p = go.transform.position;
            if (go.GetComponent<MeshRenderer>() != null)
            {
                var vertices = go.GetComponent<MeshFilter>()?.sharedMesh?.vertices;
                if (vertices == null || vertices.Length == 0) return null;
                return Rect.MinMaxRect(vertices.Min(v => v.x) + p.x, vertices.Min(v => v.y) + p.y,
                    vertices.Max(v => v.x) + p.x, vertices.Max(v => v.y) + p.y);
            }
            if (go.GetComponent<SpriteRenderer>() == null) return null;
            return go.GetComponent<Collider2D>()?.Box ?? new Rect(p.x, p.y, 0, 0);
        }
    }

    public class MeshRenderer : Renderer
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class Material : Object { }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    /// <summary>Parameters in a table; normalizedTime is the seconds since the last SetTrigger.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] float triggered;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            triggered = Time.time;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { normalizedTime = Time.time - triggered };
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
