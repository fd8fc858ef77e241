// Stand-in for UnityEngine's assets and plain components: Texture, Texture2D, Sprite, Material, AudioClip, Renderer,
// MeshRenderer, SpriteRenderer, TextMesh, Animator, Rigidbody2D, Collider2D and AudioSource. Plain data: no drawing,
// no physics, no sound (the clips played are listed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>The image file's bytes, as given to LoadImage.</summary>
        public byte[] bytes;

        public Texture2D(int width, int height)
        {
        }

        public void LoadImage(byte[] data)
        {
            bytes = data;
        }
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

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Animator : Behaviour
    {
        /// <summary>The name of the state last played.</summary>
        public string currentState;

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }

    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>An impulse adds to the velocity at once; a force adds over this frame (mass 1).</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force;
            }
            else
            {
                velocity += force * Time.deltaTime;
            }
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The names of the clips played, in order; the host reads and clears it.</summary>
        public static readonly List<string> played = new List<string>();

        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            played.Add(clip.name);
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
