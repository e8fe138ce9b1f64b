// A stand-in for the Unity engine (not Unity): the value types, UI components, events and scene
// loading that the BeastBreaker scripts call, doing the plain work those members do in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine {
    public class TextAsset : Object {
        public string text { get; }

        public TextAsset(string text) {
            this.text = text;
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public static class Mathf {
        public static int Min(int a, int b) => Math.Min(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// This can never be 1 here, because NextDouble excludes it; Unity's Random.value includes
        /// 1.
        /// </summary>
        public static float value => (float)generator.NextDouble();

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) {
        }
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();

    public class UnityEvent {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call) {
            listeners.Remove(call);
        }

        public void Invoke() {
            foreach(var listener in listeners.ToArray()) {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI {
    public class Button : MonoBehaviour {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class ScrollRect : MonoBehaviour {
        // (0, 1) is the top of the content, where a new scroll view starts.
        public Vector2 normalizedPosition { get; set; } = new Vector2(0f, 1f);
    }

    public class Image : MonoBehaviour {
        public Color color { get; set; }
    }
}

namespace TMPro {
    public class TMP_Text : UnityEngine.MonoBehaviour {
        public string text { get; set; }
    }
}

namespace UnityEngine.SceneManagement {
    public static class SceneManager {
        // How to build each scene: the stand-in has no scene files, so the start registers a builder.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Loads at once, inside the call, whereas Unity's LoadScene loads the scene at the next
        /// frame. The old roots are destroyed first, which sends OnDisable and OnDestroy right
        /// away.
        /// </summary>
        public static void LoadScene(string sceneName) {
            foreach(var root in GameObject.roots.ToArray()) {
                root.Destroy();
            }
            scenes[sceneName]();
        }
    }
}
