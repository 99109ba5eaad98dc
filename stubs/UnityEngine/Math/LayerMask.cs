// Stand-in for UnityEngine.LayerMask (the Unity engine is not on these machines).
using System;

namespace UnityEngine
{
    // A bit set of the 32 layers; the layer names are Unity's builtin ones (the project's own are not known here).
    [Serializable]
    public struct LayerMask
    {
        private static readonly string[] layerNames =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        [SerializeField]
        private int m_Mask;

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer's name; "" for an unnamed layer or one out of 0..31.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= layerNames.Length)
                return "";
            return layerNames[layer];
        }

        // The layer of that name, or -1.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            return Array.IndexOf(layerNames, layerName);
        }

        // The mask of the named layers; unknown names are left out.
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
                throw new ArgumentNullException("layerNames");
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }
}
