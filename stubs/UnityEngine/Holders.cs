// Stand-in for the Unity engine's rendering, sound and camera parts: plain holders of the state
// the scripts set, kept for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; colors = new Dictionary<string, Color>(source.colors); }
        public void SetColor(string property, Color value) { colors[property] = value; }
    }

    public class Renderer : Component
    {
        Material _material;
        public Material material { get { return _material ?? (_material = new Material()); } set { _material = value; } }
        // Each copy gets its own material.
        internal override Component Copy() { var c = (Renderer)base.Copy(); if (_material != null) c._material = new Material(_material); return c; }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public Vector3[] positions = new Vector3[0];
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < positions.Length) positions[index] = position; }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        public float startSize = 1, startSpeed = 5, startLifetime = 5;
        public bool isPlaying, emitting = true;
        public void Play() { isPlaying = true; }
        /// <summary>
        /// Clear does nothing in this stub, unlike Unity, which removes the particles the system
        /// has already emitted.
        /// </summary>
        public void Clear() { }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        public string state;
        public Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// The layer and normalizedTime arguments are ignored here, while Unity uses them to pick
        /// the layer and the start point of the state.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
        internal override Component Copy() { var c = (Animator)base.Copy(); c.floats = new Dictionary<string, float>(floats); return c; }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool isPlaying;
        public int timesPlayed;
        public void Play() { isPlaying = true; timesPlayed++; }
    }

    public class Terrain : Component
    {
        public float detailObjectDistance, detailObjectDensity;
    }

    public class Canvas : Behaviour { }

    // Records what it is asked to draw, for the host to show.
    public static class Gizmos
    {
        public static Color color;
        public static List<string> drawn = new List<string>();
        public static void DrawSphere(Vector3 center, float radius) { drawn.Add("sphere " + center + " r " + radius + " " + color); }
        public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add("wire sphere " + center + " r " + radius + " " + color); }
        public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add("line " + from + " " + to + " " + color); }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                // Gives the first active camera found, with no tag check, unlike Unity, which
                // returns the first enabled camera tagged MainCamera.
                foreach (var c in Engine.components) { var cam = c as Camera; if (cam != null && cam.isActiveAndEnabled) return cam; }
                return null;
            }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var local = new Vector3((2 * p.x / Screen.width - 1) * TanHalf * Aspect, (2 * p.y / Screen.height - 1) * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / l.z / (TanHalf * Aspect) + 1) / 2 * Screen.width, (l.y / l.z / TanHalf + 1) / 2 * Screen.height, l.z);
        }
    }
}
