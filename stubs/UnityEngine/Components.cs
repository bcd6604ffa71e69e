// A stand-in for the Unity engine: the components and assets that the scripts use.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class AudioClip : Object
    {
        public float length;
    }

    // Copied with its renderer, as each renderer holds its own material.
    [Serializable]
    public class Material
    {
        public Color color = new Color(1, 1, 1, 1);
        public Texture mainTexture;
        public Vector2 mainTextureScale = new Vector2(1, 1);
        public Vector2 mainTextureOffset;

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            if (propertyName == "_MainTex") mainTextureOffset = offset;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();

        // A text is measured as one unit a character of its widest line.
        public Bounds bounds
        {
            // Unlike Unity, which gives the world-space box around the rendered mesh, this stub
            // returns a size only, centred at the origin, ignoring position and font. The size is
            // zero for a renderer with no TextMesh.
            get
            {
                float width = 0;
                TextMesh text = GetComponent<TextMesh>();
                if (text != null)
                    foreach (string line in text.text.Split('\n'))
                        width = Math.Max(width, line.TrimEnd(' ').Length);
                return new Bounds { size = new Vector3(width, text != null ? 1 : 0, 0) };
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class GUIText : Behaviour
    {
        public string text = string.Empty;
    }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }
        public void Stop() => isStopped = true;
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        float playingUntil = -1;

        public bool isPlaying => clip != null && Host.realTime < playingUntil;

        public void Play()
        {
            if (clip != null) playingUntil = Host.realTime + clip.length;
        }

        /// <summary>
        /// Does nothing in this stub, where Unity plays the clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true;
        internal bool asleep;

        public void AddForce(Vector3 force) => velocity += force * Time.deltaTime / mass;
        public void AddRelativeForce(Vector3 force) => AddForce(transform.rotation * force);
        public void WakeUp() => asleep = false;
        public void Sleep() => asleep = true;
    }

    public class Collider : Component
    {
        public bool isTrigger;

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }
}
