// Stand-in for Unity's built-in components and assets: plain state (what was played, isPlaying, values set).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public byte[] bytes;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Material : Object { }

    public class AudioClip : Object
    {
        public float length;
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public AudioRolloffMode rolloffMode;
        public bool isPlaying { get; private set; }
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        /// <summary>
        /// Plays no sound, and isPlaying stays true until Stop; in Unity it turns false when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class Animation : Behaviour
    {
        public string clip = "default";
        public bool isPlaying { get; private set; }
        public string played { get; private set; }

        public bool Play() { return Play(clip); }
        /// <summary>
        /// Always returns true and stays playing until Stop; Unity returns false for a clip name
        /// the component does not have.
        /// </summary>
        public bool Play(string name) { played = name; isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName) { state = stateName; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        /// <summary>The value at time, interpolated linearly between keys.</summary>
        public float Evaluate(float time)
        {
            // Unity's curves follow the keys' tangents rather than straight lines between the
            // keys.
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    public class Camera : Behaviour
    {
        public float depth;
    }

    /// <summary>A sphere collider: Engine sends OnTriggerEnter when two of them start to overlap.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger = true;
        public bool enabled = true;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor, axis;
        public bool enableCollision;
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
    }
}
