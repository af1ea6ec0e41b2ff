// Stand-in for the engine's player loop (not a Unity API): frames of a fixed game-time step that
// call Start and Update, run actions posted for a later frame, step coroutines, hold key presses
// for one frame and load levels. The host program drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class GameLoop
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Tuple<int, float, Action>> posted = new List<Tuple<int, float, Action>>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static int frame;

        /// <summary>
        /// Builds a loaded level's objects; the objects kept by DontDestroyOnLoad stay.
        /// </summary>
        public static Action<int> levelBuilder;

        /// <summary>
        /// Runs action on a later frame, after delay seconds of game time; safe from any thread.
        /// </summary>
        public static void Post(Action action, float delay = 0f)
        {
            lock (posted)
            {
                posted.Add(Tuple.Create(frame, Time.time + delay, action));
            }
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameTime;
            GameObject[] objects = GameObject.all.ToArray();
            foreach (Component c in objects.SelectMany(go => go.components.ToArray()).Where(c => c.enabledNow && !c.started))
            {
                c.started = true;
                c.Send("Start");
            }
            List<Tuple<int, float, Action>> due;
            lock (posted)
            {
                due = posted.Where(p => p.Item1 < frame && p.Item2 <= Time.time).ToList();
                posted.RemoveAll(due.Contains);
            }
            foreach (Tuple<int, float, Action> p in due)
            {
                Invoke(p.Item3);
            }
            foreach (Component c in objects.SelectMany(go => go.components.ToArray()).Where(c => c.enabledNow && c.started))
            {
                c.Send("Update");
            }
            foreach (Coroutine routine in routines.ToArray())
            {
                routine.Step();
            }
            routines.RemoveAll(r => r.done);
            pressed.Clear();
            Time.time += FrameTime;
        }

        public static void Run(float seconds)
        {
            for (float t = 0f; t < seconds; t += FrameTime)
            {
                Frame();
            }
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
            Frame();
        }

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, builds the level and sends
        /// OnLevelWasLoaded to every object.
        /// </summary>
        public static void LoadLevel(int level)
        {
            foreach (GameObject go in GameObject.all.ToArray().Where(go => go.transform.parent == null && !go.keepOnLoad))
            {
                go.DestroyTree();
            }
            if (levelBuilder != null)
            {
                levelBuilder(level);
            }
            foreach (Component c in GameObject.all.ToArray().SelectMany(go => go.components.ToArray()).Where(c => c.enabledNow))
            {
                c.Send("OnLevelWasLoaded", level);
            }
        }

        /// <summary>
        /// Ends the running scene: every object is destroyed and nothing posted or running is left.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                go.DestroyTree();
            }
            routines.Clear();
            lock (posted)
            {
                posted.Clear();
            }
            levelBuilder = null;
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            Coroutine c = new Coroutine(routine, owner);
            c.Step();
            if (!c.done)
            {
                routines.Add(c);
            }
            return c;
        }

        static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class Coroutine
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        float waitUntil;
        internal bool done;

        internal Coroutine(IEnumerator routine, MonoBehaviour owner)
        {
            stack.Push(routine);
            this.owner = owner;
        }

        /// <summary>
        /// Runs until the next yield: null waits a frame, WaitForSeconds its time, and a nested
        /// IEnumerator runs at once until it ends.
        /// </summary>
        internal void Step()
        {
            if (owner != null && !owner.gameObject.activeInHierarchy)
            {
                done = true;
            }
            while (!done && Time.time >= waitUntil)
            {
                if (stack.Count == 0)
                {
                    done = true;
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                }
                else if (top.Current is WaitForSeconds)
                {
                    waitUntil = Time.time + ((WaitForSeconds)top.Current).seconds;
                }
                else if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                }
                else
                {
                    return;
                }
            }
        }
    }
}
