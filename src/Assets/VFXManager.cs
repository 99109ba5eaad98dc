/*
 * Looks up visual effects by type name and forwards emit, play and stop calls to them.
 * PostResolved initialises every serialized BaseVFX with the injected pool manager, maps each Type
 * to its array index and collects the effects that NeedUpdate, which Update then ticks each frame.
 * PostResolved must run before Update or any Emit, Play or Stop call, because the map and the list
 * are created only there.
 */
using UnityEngine;
using Brarorix.Injectro.Core;
using Brarorix.Concept.Common.Pool;
using System.Collections.Generic;

namespace Brarorix.Concept.Common.VisualEffects
{
    [Singleton]
    public class VFXManager : MonoBehaviour, IPostResolved, IVFXManager
    {
        [SerializeField]
        private BaseVFX[] effects;

        private Dictionary<string, int> indexMap;
        List<BaseVFX> updatables;

        private int effectIndex = -1;

        [Inject]
        private IPoolManager poolManager;

        public void PostResolved()
        {
            indexMap = new Dictionary<string, int>();

            updatables = new List<BaseVFX>();

            for (int i = 0; i < effects.Length; i++)
            {
                effects[i].Init(poolManager);

                // With duplicate Types the first index wins; later duplicates are still
                // initialised and may still be updated, but they cannot be reached by type.
                if (!indexMap.ContainsKey(effects[i].Type))
                {
                    indexMap.Add(effects[i].Type, i);
                }

                if(effects[i].NeedUpdate)
                {
                    updatables.Add(effects[i]);
                }
            }
        }

        public void EmitEffect(VFXParameters incParameters)
        {
            // An unknown type logs a warning and does nothing; effectIndex is shared scratch space
            // that each lookup writes.
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].EmitEffect(incParameters);
        }

        public void PlayEffect(VFXParameters incParameters)
        {
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].PlayEffect(incParameters);
        }

        public void StopEffect(VFXParameters incParameters)
        {
            if (!indexMap.TryGetValue(incParameters.Type, out effectIndex))
            {
                Debug.LogWarningFormat("Effect of type \"{0}\" wasn't found", incParameters.Type);
                return;
            }

            effects[effectIndex].StopEffect(incParameters);
        }

        private void Update()
        {
            for (int i = 0; i < updatables.Count; i++)
            {
                updatables[i].UpdateEffect();
            }
        }
    }
}
