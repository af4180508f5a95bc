// Stand-in for the Unity engine's small types and services: vectors, maths, logging, PlayerPrefs, Resources, media components and WWW.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory for this process, where Unity's PlayerPrefs persist between runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object value) && value is int number ? number : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object value) && value is string text ? text : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>
        /// Finds a child of the Resources object by name and throws if none matches, where Unity
        /// loads an asset and returns null.
        /// </summary>
        public static Object Load(string path) =>
            Engine.roots.First(holder => holder.gameObject.name == "Resources").children.First(prefab => prefab.gameObject.name == path).gameObject;
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing, unlike Unity.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Animator : Behaviour
    {
        public static event Action<Animator> played;

        public void Play(int stateNameHash)
        {
            // Only raises played, which the host prints; no animation state changes.
            played?.Invoke(this);
        }
    }

    public class GUIText : Behaviour
    {
    }

    public class WWW
    {
        readonly Task request;

        public WWW(string url)
        {
            request = Task.Run(() => Get(url));
        }

        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => request.IsCompleted;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        async Task Get(string url)
        {
            try
            {
                using var client = new HttpClient();
                using HttpResponseMessage response = await client.GetAsync(url);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
