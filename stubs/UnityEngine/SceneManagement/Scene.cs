// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (the Unity engine is not on these machines).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal readonly SceneData Data;

        internal Scene(SceneData data)
        {
            Data = data;
        }

        public string name
        {
            get { return Data?.Name; }
        }

        public int handle
        {
            get { return Data?.Handle ?? 0; }
        }

        public bool isLoaded
        {
            get { return Data != null && Data.IsLoaded; }
        }

        public GameObject[] GetRootGameObjects()
        {
            // An invalid scene gives an empty array and an unloaded one its roots; Unity throws
            // ArgumentException for a scene not loaded.
            return Data == null ? new GameObject[0] : Data.Roots.Where(root => root).ToArray();
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).handle == handle;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    /// <summary>What the engine keeps of a scene: its roots and its state.</summary>
    internal class SceneData
    {
        public string Name;
        public int Handle;
        public bool IsLoaded;
        public bool IsAwake;
        public readonly List<GameObject> Roots = new List<GameObject>();
    }
}
