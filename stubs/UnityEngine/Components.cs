// Stand-in for the Unity engine, written for this project: the built-in components and assets
// the scripts use (bodies, colliders, renderers, particles, animation, audio, camera).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    /// <summary>
    /// Sent to each side of a solid contact; gameObject and collider are the other side's.
    /// </summary>
    public class Collision2D
    {
        public Collision2D(Collider2D other)
        {
            collider = other;
        }

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    /// <summary>
    /// A played system plays for duration seconds of game time, then stops by itself.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 1;
        double stopTime = -1;

        public bool isPlaying => Engine.frame * 0.02 < stopTime - 1e-4;

        public void Play()
        {
            stopTime = Engine.frame * 0.02 + duration;
        }

        public void Stop()
        {
            stopTime = -1;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        /// <summary>
        /// The clip most recently played, by Play or PlayOneShot (host side, not Unity API).
        /// </summary>
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            lastPlayed = clip;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            lastPlayed = oneShot;
        }
    }

    /// <summary>
    /// Orthographic camera on a 1920 x 1080 screen, looking along z from its transform's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        float UnitsPerPixel => orthographicSize * 2 / 1080;

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (screen.x - 960) * UnitsPerPixel, p.y + (screen.y - 540) * UnitsPerPixel, p.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(960 + (world.x - p.x) / UnitsPerPixel, 540 + (world.y - p.y) / UnitsPerPixel, world.z - p.z);
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
