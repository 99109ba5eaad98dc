/*
 * A ScriptableObject asset that lists mark types with their prefabs. GetDatabase turns the list
 * into a lookup from type to prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Brarorix.Concept.Round.UIMark
{
    public class UIMarkDatabase : ScriptableObject
    {
        public List<UIMarkInfo> MarkList;

        public IDictionary<UIMarkType, UIMarkBase> GetDatabase()
        {
            IDictionary<UIMarkType, UIMarkBase> result = new Dictionary<UIMarkType, UIMarkBase>();
            foreach (UIMarkInfo markInfo in MarkList)
            {
                // On a repeated type the first entry wins, and each later one is logged as an
                // error and skipped.
                if (result.ContainsKey(markInfo.Type))
                {
                    Debug.LogErrorFormat("Dublicate UIMarkType {0} in UIMarkDatabase", markInfo.Type);
                    continue;
                }

                result.Add(markInfo.Type, markInfo.Prefab);
            }
            return result;
        }
    }

    [Serializable]
    public class UIMarkInfo
    {
        public UIMarkType Type;
        public UIMarkBase Prefab;
    }
}
