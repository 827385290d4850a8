// A plain stand-in for the Unity engine: audio, animation, particles, renderers and assets kept as
// records of what they were told, and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays nothing; remembers what it was told and when, on the DSP clock.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1;
        private double playStart = double.NaN;
        private double playEnd;

        public List<(string call, double dspTime)> told { get; } = new List<(string, double)>();

        public bool isPlaying => !double.IsNaN(playStart) && (loop || AudioSettings.dspTime < playEnd);

        public void Play() => PlayScheduled(AudioSettings.dspTime);

        public void PlayScheduled(double time)
        {
            told.Add((nameof(PlayScheduled), time));
            playStart = time;
            playEnd = time + (clip ? clip.length : 0);
        }

        public void PlayOneShot(AudioClip clip)
        {
            told.Add((nameof(PlayOneShot) + " " + clip?.name, AudioSettings.dspTime));
            playStart = AudioSettings.dspTime;
            playEnd = Math.Max(playEnd, playStart + (clip ? clip.length : 0));
        }

        public void Stop()
        {
            told.Add((nameof(Stop), AudioSettings.dspTime));
            playStart = double.NaN;
        }
    }

    public enum HumanBodyBones
    {
        Hips,
        Spine,
        Chest,
        Neck,
        Head
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<HumanBodyBones, Transform> bones = new Dictionary<HumanBodyBones, Transform>();

        public List<string> played { get; } = new List<string>();

        public void Play(string stateName) => played.Add(stateName);

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => bones.TryGetValue(humanBoneId, out var bone) ? bone : null;

        public void SetBoneTransform(HumanBodyBones humanBoneId, Transform bone) => bones[humanBoneId] = bone;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    /// <summary>
    /// Gizmos are drawn in the editor only: here they draw nothing.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method)]
    public class BurstCompileAttribute : Attribute
    {
    }
}
