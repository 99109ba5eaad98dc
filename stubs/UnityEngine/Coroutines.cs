// Stand-in for Unity's coroutine types (the Unity engine is not on these machines): Coroutine and the yield
// instructions that EngineLoop understands, and AsyncOperation (a scene load that completes in a later frame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routines.Push(routine);
        }

        internal MonoBehaviour Owner { get; }
        internal object Waiting { get; set; }
        internal float WaitUntil { get; set; }
        internal int WaitFrame { get; set; }
        internal bool Finished { get; set; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < waitUntil)
                    return true;
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Unity's AsyncOperation also has progress, priority, allowSceneActivation and a completed
    /// event; this stub keeps only isDone, which Complete sets.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public bool isDone
        {
            get { return done; }
        }

        internal void Complete()
        {
            done = true;
        }
    }
}
