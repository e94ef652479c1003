// A stand-in for the Unity engine's renderer, sound, animation and UI: each keeps the values that
// the scripts set, and a sound that starts prints "♪ <clip name>".
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A plain field, so reading it returns the shared Material, whereas Unity's
        /// Renderer.material hands back a per-renderer copy.
        /// </summary>
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            // Only records the value; nothing animates.
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play()
        {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("♪ " + clip.name);
        }

        public void PlayDelayed(float delay)
        {
            Engine.StartRoutine(this, Delayed(delay));
        }

        private IEnumerator Delayed(float delay)
        {
            yield return new WaitForSeconds(delay);
            Play();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
