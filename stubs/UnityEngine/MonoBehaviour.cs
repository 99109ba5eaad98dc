// Stand-in for UnityEngine.MonoBehaviour (the Unity engine is not on these machines): coroutines and Invoke, run by
// the frame loop (EngineLoop).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        /// <summary>
        /// There is no StopCoroutine here, unlike Unity's MonoBehaviour.
        /// </summary>
        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.Invoke(this, methodName, time);
        }
    }
}
