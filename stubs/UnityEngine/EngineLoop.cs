// Stand-in for the Unity player's frame loop (the Unity engine is not on these machines). Not a Unity API: the host
// and the tests drive it. Each frame, in Unity's order: pending scene loads, Start, FixedUpdate steps (with the
// physics step and WaitForFixedUpdate), Update, coroutines and Invoke, the engine's own per-frame systems, LateUpdate,
// WaitForEndOfFrame, then the destroys of the frame. Time is simulated: a frame is FrameTime seconds of game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;

        private static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        private static readonly List<Behaviour> PendingStarts = new List<Behaviour>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        private static float fixedAccumulator;

        public static bool HasQuit
        {
            get { return Application.QuitRequested; }
        }

        /// <summary>Per-frame work of the engine's own systems (animators, particles), after the scripts' Update.</summary>
        internal static event Action EngineUpdate;

        /// <summary>The physics step, after the scripts' FixedUpdate.</summary>
        internal static event Action PhysicsStep;

        /// <summary>
        /// A worker thread that the host names: the lock that it takes its jobs under, and whether it has one in hand. It
        /// takes them between frames only, and no frame runs until they are done, so a job takes no game time.
        /// </summary>
        public static object WorkerLock;
        public static Func<bool> WorkerBusy;

        /// <summary>Forgets every object, scene, time and preference: a fresh player whose data lives in dataPath.</summary>
        public static void Reset(string dataPath)
        {
            foreach (GameObject gameObject in GameObject.AllInScenes())
                if (gameObject && gameObject.transform.parent == null)
                    gameObject.DestroyNow();
            Behaviours.Clear();
            PendingStarts.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            fixedAccumulator = 0f;
            GameObject.ForgetAll();
            SceneManager.Reset();
            Resources.UnloadAll();
            Time.Reset();
            Application.Reset(dataPath);
            PlayerPrefs.Load();
            // Unity seeds Random from a varying value at startup; here each reset seeds it with 0,
            // so every run draws the same numbers.
            Random.InitState(0);
            WorkerLock = null;
        }

        /// <summary>Runs the frames of that much unscaled game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
                Frame();
        }

        public static void Frame()
        {
            if (WorkerLock == null)
            {
                RunFrame();
                return;
            }
            SpinWait.SpinUntil(() => !WorkerBusy());
            lock (WorkerLock)
                RunFrame();
        }

        private static void RunFrame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.FrameDeltaTime = FrameTime * Time.timeScale;
            Time.time += Time.FrameDeltaTime;

            SceneManager.ProcessLoads();
            FlushStarts();

            fixedAccumulator += Time.FrameDeltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedTimeStep = true;
                CallAll("FixedUpdate");
                PhysicsStep?.Invoke();
                Time.inFixedTimeStep = false;
                ResumeCoroutines(coroutine => coroutine.Waiting is WaitForFixedUpdate);
                FlushStarts();
            }

            CallAll("Update");
            ResumeCoroutines(IsReadyAfterUpdate);
            RunInvokes();
            EngineUpdate?.Invoke();
            CallAll("LateUpdate");
            ResumeCoroutines(coroutine => coroutine.Waiting is WaitForEndOfFrame);
            RunDestroys();
        }

        internal static void Register(Behaviour behaviour)
        {
            Behaviours.Add(behaviour);
        }

        internal static void ScheduleStart(Behaviour behaviour)
        {
            if (!PendingStarts.Contains(behaviour))
                PendingStarts.Add(behaviour);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void Quit()
        {
            foreach (Behaviour behaviour in Behaviours.Where(behaviour => behaviour.isActiveAndEnabled).ToArray())
                behaviour.Call("OnApplicationQuit");
        }

        private static void FlushStarts()
        {
            while (PendingStarts.Count > 0)
            {
                Behaviour[] starting = PendingStarts.ToArray();
                PendingStarts.Clear();
                foreach (Behaviour behaviour in starting)
                {
                    if (behaviour.Started || !behaviour.isActiveAndEnabled)
                        continue;
                    behaviour.Started = true;
                    IEnumerator routine = behaviour.Call("Start") as IEnumerator;
                    if (routine != null && behaviour is MonoBehaviour)
                        StartCoroutine((MonoBehaviour)behaviour, routine);
                }
            }
        }

        private static void CallAll(string message)
        {
            Behaviours.RemoveAll(behaviour => behaviour.IsDestroyed);
            foreach (Behaviour behaviour in Behaviours.ToArray())
                if (behaviour.Started && behaviour.isActiveAndEnabled && behaviour.gameObject.IsLive)
                    behaviour.Call(message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            Coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine coroutine in Coroutines.Where(coroutine => ReferenceEquals(coroutine.Owner, owner)).ToArray())
                Finish(coroutine);
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.Finished = true;
            Coroutines.Remove(coroutine);
        }

        private static void Advance(Coroutine coroutine)
        {
            while (!coroutine.Finished)
            {
                if (coroutine.Routines.Count == 0)
                {
                    Finish(coroutine);
                    return;
                }
                IEnumerator current = coroutine.Routines.Peek();
                bool moved;
                try
                {
                    moved = current.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Finish(coroutine);
                    return;
                }
                if (!moved)
                {
                    coroutine.Routines.Pop();
                    continue;
                }
                object yielded = current.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.Routines.Push(nested);
                    continue;
                }
                coroutine.Waiting = yielded;
                coroutine.WaitFrame = Time.frameCount;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                    coroutine.WaitUntil = Time.time + seconds.Seconds;
                return;
            }
        }

        private static bool IsReadyAfterUpdate(Coroutine coroutine)
        {
            object waiting = coroutine.Waiting;
            if (waiting is WaitForEndOfFrame || waiting is WaitForFixedUpdate)
                return false;
            if (waiting is WaitForSeconds)
                return Time.frameCount > coroutine.WaitFrame && Time.time >= coroutine.WaitUntil - 1e-5f;
            if (waiting is Coroutine)
                return ((Coroutine)waiting).Finished;
            if (waiting is AsyncOperation)
                return ((AsyncOperation)waiting).isDone;
            return Time.frameCount > coroutine.WaitFrame;
        }

        private static void ResumeCoroutines(Func<Coroutine, bool> isReady)
        {
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (coroutine.Finished)
                    continue;
                MonoBehaviour owner = coroutine.Owner;
                if (!owner || !owner.gameObject.activeInHierarchy)
                {
                    Finish(coroutine);
                    continue;
                }
                if (isReady(coroutine))
                    Advance(coroutine);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            Invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time });
        }

        internal static void CancelInvokes(Behaviour owner)
        {
            Invokes.RemoveAll(entry => ReferenceEquals(entry.Owner, owner));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in Invokes.Where(entry => Time.time >= entry.At - 1e-5f).ToArray())
            {
                Invokes.Remove(entry);
                if (entry.Owner)
                    entry.Owner.Message(entry.Method, null);
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> destroy in Destroys.Where(destroy => Time.time >= destroy.Value - 1e-5f).ToArray())
            {
                Destroys.Remove(destroy);
                if (destroy.Key)
                    destroy.Key.DestroyNow();
            }
        }

        private class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
        }
    }
}
