// Stand-in for UnityEngine and BepInEx: only what the plugin uses; no engine and no mod loader.
using System;

namespace UnityEngine
{
    public class Object { }

    public class MonoBehaviour : Object { }

    /// <summary>
    /// Equality is exact here; Unity's == on Vector2 also counts nearly equal vectors as equal.
    /// </summary>
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new(0f, 0f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
    }
}

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string Name;
        public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected Logging.ManualLogSource Logger;
        protected BaseUnityPlugin() => Logger = new(((BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin))).Name);
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource(string name)
    {
        public void LogMessage(object data) => Console.WriteLine($"[Message:{name}] {data}");
        public void LogError(object data) => Console.WriteLine($"[Error:{name}] {data}");
    }
}
