// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts and the start call.
// The scene holds the components of the current scene only; a new scene load empties it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z);

    public class Transform
    {
        public Vector3 position;
    }

    public class MonoBehaviour
    {
        public static List<MonoBehaviour> scene = new();
        public Transform transform;

        public static T FindAnyObjectByType<T>() where T : MonoBehaviour
        {
            return (T)scene.Find(component => component is T);
        }
    }

    public class GameObject
    {
        public Transform transform = new();

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            T component = new() { transform = transform };
            MonoBehaviour.scene.Add(component);
            return component;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        public static int Range(int minInclusive, int maxExclusive)
        {
            return System.Random.Shared.Next(minInclusive, maxExclusive);
        }
    }

    public class TextAsset
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>
        /// Loads the file named path, of any extension, from Resources beside the program
        /// </summary>
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            // A missing file throws here, where Unity's Resources.Load returns null.
            return new T { text = File.ReadAllText(Directory.GetFiles(folder, path + ".*")[0]) };
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            // This also fills public properties, which Unity's JsonUtility leaves alone.
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
