// Stand-in for the Unity engine's Time, Debug, Color, Resources and the plain components that the project reads.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Equals deltaTime in this stub; Unity's ignores Time.timeScale.
        /// </summary>
        public static float unscaledDeltaTime => deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 direction, Color color)
        {
        }
    }

    [System.Serializable]
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1, 0, 0);
        public static Color green => new Color(0, 1, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color cyan => new Color(0, 1, 1);
        public static Color white => new Color(1, 1, 1);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject prefab) prefab.RemoveFromScene();
        }

        internal static void Clear() => assets.Clear();

        public static T Load<T>(string path) where T : Object
        {
            // Sees only assets given to Register, whereas Unity loads from Resources folders.
            return path != null && assets.TryGetValue(path, out var asset) ? asset as T : null;
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class LineRenderer : Component
    {
        [SerializeField] private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPositions(Vector3[] values) => positions = (Vector3[])values.Clone();
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class MeshCollider : Component
    {
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts = new ContactPoint[0];
    }
}
