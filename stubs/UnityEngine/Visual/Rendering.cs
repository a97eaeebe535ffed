// Stand-in for UnityEngine's Camera, Screen, Material, Shader, Sprite, TrailRenderer, CanvasGroup and the
// inspector attributes: plain C#, no renderer. The camera always maps orthographically.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> enabledCameras = new List<Camera>();

        public bool orthographic = true;
        public float orthographicSize = 5f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        // The first enabled camera (in enabling order) whose GameObject is tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in enabledCameras)
                    if (c != null && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        void OnEnable() { enabledCameras.Add(this); }
        void OnDisable() { enabledCameras.Remove(this); }

        // Screen pixels (origin bottom-left) and z = distance in front of the camera <-> world.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 local = new Vector3((p.x / Screen.width - 0.5f) * 2f * w, (p.y / Screen.height - 0.5f) * 2f * h, p.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * aspect;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (2f * w) + 0.5f) * Screen.width, (local.y / (2f * h) + 0.5f) * Screen.height, local.z);
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        /// <summary>
        /// Settable in this stub; Unity's Screen.dpi is read-only and reports the device's value.
        /// </summary>
        public static float dpi { get; set; } = 440f;
        public static bool fullScreen { get; set; } = true;

        static Screen() { Engine.OnReset += () => { width = 1080; height = 1920; dpi = 440f; fullScreen = true; }; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new Shader for any name, never null; Unity's Shader.Find returns null for a
        /// shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    // Named float and colour properties; `color` is "_Color".
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        /// <summary>
        /// True only for properties set through SetFloat or SetColor on this material or its
        /// source; Unity also reports every property the shader declares, set or not.
        /// </summary>
        public bool HasProperty(string name) => floats.ContainsKey(name) || colors.ContainsKey(name);
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.clear;
    }

    // A blank placeholder image: only its rect (pixels) and name.
    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Rect rect) => new Sprite { rect = rect };
    }

    public class TrailRenderer : Component
    {
        public bool enabled = true;
        public bool emitting = true;
        public float time = 5f;
        public Gradient colorGradient = new Gradient();
        public Material material;
        public int ClearCount { get; private set; }  // stand-in's own: how often Clear ran
        public void Clear() { ClearCount++; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute(float height = 8f) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    /// <summary>
    /// The menu name is dropped; Unity keeps it for the Add Component menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
