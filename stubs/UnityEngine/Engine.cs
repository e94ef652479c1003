// A stand-in for the Unity engine: the frame loop, coroutines, time, scene loading and the pads and
// mouse as a device stand-in that the host feeds. Only what the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: the loaded scene's objects and one frame at a time.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        private static List<(Component owner, IEnumerator routine, int frame, float resumeAt)> routines = new List<(Component, IEnumerator, int, float)>();
        private static int frameCount;

        /// <summary>One frame in Unity's order: Start, physics, Update, coroutines, then loading a scene asked for.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            StartAll();
            Physics.Step();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Runs(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            // A coroutine waits at least until the next frame, and ends when its object is hidden.
            var waiting = routines;
            routines = new List<(Component, IEnumerator, int, float)>();
            foreach (var (owner, routine, frame, resumeAt) in waiting)
            {
                if (!owner.gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (frame == frameCount || Time.time < resumeAt)
                {
                    routines.Add((owner, routine, frame, resumeAt));
                }
                else
                {
                    StartRoutine(owner, routine);
                }
            }
            SceneManager.LoadPending();
        }

        /// <summary>Start, once, on each enabled behaviour of an active object; a new scene gets it as it loads.</summary>
        internal static void StartAll()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        /// <summary>Runs a coroutine to its next yield; WaitForSeconds is counted on Time.time, null waits a frame.</summary>
        internal static void StartRoutine(Component owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds seconds ? seconds.seconds : 0;
                routines.Add((owner, routine, frameCount, Time.time + wait));
            }
        }

        internal static void Clear()
        {
            Objects.Clear();
            routines.Clear();
        }

        /// <summary>Calls a message by name, private methods included, on one behaviour.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime => 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum KeyCode
    {
        Mouse0, Mouse1,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
        Joystick2Button0, Joystick2Button1, Joystick2Button2, Joystick2Button3, Joystick2Button4, Joystick2Button5,
    }

    /// <summary>The pads and the mouse: the host says what is held for the coming frames.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> toHold = new HashSet<KeyCode>();
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        private static Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static void Hold(IEnumerable<KeyCode> keys, Dictionary<string, float> axisValues, Vector3 mouse)
        {
            toHold = new HashSet<KeyCode>(keys);
            axes = axisValues;
            mousePosition = mouse;
        }

        internal static void NextFrame()
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(toHold);
        }

        public static bool anyKey => held.Count > 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);

        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);

        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are registered by the host in build order and loaded at the end of the frame.</summary>
    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static string pending;

        public static void Register(string name, Action build)
        {
            scenes.Add((name, build));
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = scenes[sceneBuildIndex].name;
        }

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string name = pending;
            pending = null;
            Engine.Clear();
            Console.WriteLine("scene " + name);
            scenes.First(s => s.name == name).build();
            Engine.StartAll();
        }
    }
}
