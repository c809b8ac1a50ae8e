// A stand-in for the Unity engine, not the engine: the loaded scene, its frame loop and coroutines,
// with only what the game's scripts and its start call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    /// <summary>
    /// The host's frame loop, driven by the start: Awake on load, Start before a behaviour's first
    /// Update, Update every frame, coroutines after all Updates, a scene load at the frame's end.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        public static int FrameCount;

        static MonoBehaviour[] Behaviours() => Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

        /// <summary>Runs one frame with at most one key down.</summary>
        public static void Frame(KeyCode? key = null)
        {
            Input.key = key;
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy && !b.started)
                {
                    b.Wake();
                    b.started = true;
                    b.Call("Start");
                }
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy && b.started)
                    b.Call("Update");
            foreach (var c in coroutines.ToArray())
                if (FrameCount >= c.resumeFrame && coroutines.Contains(c))
                    Step(c);
            FrameCount++;
            Input.key = null;
            SceneManagement.SceneManager.LoadPending();
        }

        internal static void Load(Action build)
        {
            foreach (var o in Objects)
            {
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
            }
            Objects.Clear();
            coroutines.Clear();
            build();
            foreach (var b in Behaviours())
                if (b.gameObject.activeInHierarchy)
                    b.Wake();
        }

        internal static Coroutine Start(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            c.stopped = true;
            coroutines.Remove(c);
        }

        // Runs a routine to its next yield; a stopped one still gets there, then ends.
        static void Step(Coroutine c)
        {
            if (c.routine.MoveNext() && !c.stopped)
                c.resumeFrame = FrameCount + (c.routine.Current is WaitForSeconds w
                    ? Math.Max(1, (int)Math.Ceiling(w.seconds / Time.deltaTime - 0.001)) : 1);
            else
                coroutines.Remove(c);
        }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int resumeFrame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public static class Input
    {
        internal static KeyCode? key;
        public static bool anyKeyDown => key != null;
        public static bool GetKeyDown(KeyCode k) => key == k;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The start's builders by scene index; they stand for the editor's scenes.</summary>
        public static readonly Dictionary<int, Action> Builders = new Dictionary<int, Action>();
        static int? pending;

        public static void LoadScene(int index) => pending = index;

        internal static void LoadPending()
        {
            if (pending is int index)
            {
                pending = null;
                Engine.Load(Builders[index]);
            }
        }
    }
}
