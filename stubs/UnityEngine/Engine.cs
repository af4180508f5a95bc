// Stand-in for the Unity engine's player loop, and what a host needs to drive it: frames, keys, the app's pause and quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static double clock;
        static int frameCount;
        public static bool hasQuit;

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            clock += deltaTime * Time.timeScale;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = Behaviours(roots).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(Runs).Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(Runs))
                behaviour.Call("Update");
            foreach (Coroutine coroutine in coroutines.ToList())
                if (!coroutine.stopped && Ready(coroutine))
                    Resume(coroutine);
            coroutines.RemoveAll(coroutine => coroutine.stopped);
            // Destroyed objects are only deactivated and unlinked at the end of the frame; no
            // OnDisable or OnDestroy is called, unlike Unity.
            foreach (GameObject gameObject in destroyed)
            {
                gameObject.SetActive(false);
                gameObject.transform.siblings.Remove(gameObject.transform);
            }
            destroyed.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void SendToBackground()
        {
            foreach (MonoBehaviour behaviour in Behaviours(roots).Where(behaviour => behaviour.enabled).ToList())
                behaviour.Call("OnApplicationPause");
        }

        public static void Reset()
        {
            roots.Clear();
            coroutines.Clear();
            destroyed.Clear();
            clock = 0;
            hasQuit = false;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
        }

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<Transform> level) =>
            level.Where(transform => transform.gameObject.activeSelf)
                .SelectMany(transform => transform.gameObject.components.OfType<MonoBehaviour>().Concat(Behaviours(transform.children)));

        static bool Runs(MonoBehaviour behaviour) => behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        static bool Ready(Coroutine coroutine)
        {
            object wait = coroutine.routine.Current;
            if (wait is WaitForSeconds seconds)
                return clock >= seconds.until;
            if (wait is WWW www)
                return www.isDone;
            return frameCount > coroutine.frame;
        }

        internal static void Resume(Coroutine coroutine)
        {
            try
            {
                coroutine.stopped |= !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                coroutine.stopped = true;
            }
            coroutine.frame = frameCount;
        }
    }

    class Coroutine
    {
        public MonoBehaviour owner;
        public string name;
        public IEnumerator routine;
        public bool stopped;
        public int frame;
    }

    public class WaitForSeconds
    {
        internal readonly double until;

        public WaitForSeconds(float seconds)
        {
            until = Engine.clock + seconds;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        /// <summary>
        /// A key given to PressKey reads as held in the next frame and as released in the frame
        /// after, as one quick tap.
        /// </summary>
        internal static void NextFrame()
        {
            released = held;
            released.ExceptWith(pressed);
            held = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            // Only sets the flag that the host loop stops on, where Unity's player would exit.
            Engine.hasQuit = true;
        }
    }
}
