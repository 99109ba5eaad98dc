using System.Collections.Generic;
using Brarorix.Concept.Common.Pool;
using UnityEngine;

namespace Brarorix.Concept.Common.VisualEffects
{
    /// <summary>
    /// An effect asset: it takes one instance of RendererPrefab from the pool for each ID of the parameters it is
    /// given and drives it. An emitted or stopped instance goes back to the pool LifeTime seconds later (through
    /// UpdateEffect, which VFXManager calls while NeedUpdate); a played one stays until it is stopped.
    /// With LifeTime 0 the instances stay out and are used again by their ID.
    /// </summary>
    public abstract class BaseVFX : ScriptableObject
    {
        [SelectiveString("VisualEffect")]
        public string Type;
        public BaseVFXRendererController RendererPrefab;
        public float LifeTime = 1f;

        private readonly Dictionary<int, VFXInstanceInfo> instances = new Dictionary<int, VFXInstanceInfo>();
        private readonly List<int> expiredIDs = new List<int>();
        private IPoolManager poolManager;

        public bool NeedUpdate
        {
            get { return LifeTime > 0f; }
        }

        public void Init(IPoolManager poolManager)
        {
            this.poolManager = poolManager;
            instances.Clear();
        }

        public void EmitEffect(VFXParameters incParameters)
        {
            VFXInstanceInfo info = GetVFXInstance(incParameters);
            info.RendererController.Emit(incParameters);
            info.ReturnTime = Time.time + LifeTime;
        }

        public void PlayEffect(VFXParameters incParameters)
        {
            VFXInstanceInfo info = GetVFXInstance(incParameters);
            info.RendererController.Play(incParameters);
            info.ReturnTime = float.MaxValue;
        }

        public void StopEffect(VFXParameters incParameters)
        {
            VFXInstanceInfo info;
            if (instances.TryGetValue(incParameters.ID, out info))
            {
                info.RendererController.Stop();
                info.ReturnTime = Time.time + LifeTime;
            }
        }

        public void UpdateEffect()
        {
            foreach (KeyValuePair<int, VFXInstanceInfo> instance in instances)
            {
                if (Time.time >= instance.Value.ReturnTime)
                {
                    expiredIDs.Add(instance.Key);
                }
            }

            foreach (int id in expiredIDs)
            {
                poolManager.ReturnToPool(instances[id].RendererController.gameObject);
                instances.Remove(id);
            }
            expiredIDs.Clear();
        }

        protected virtual VFXInstanceInfo CreateVFXInstance(VFXParameters incParameters)
        {
            GameObject instance = poolManager.GetFromPool(RendererPrefab.gameObject);
            return new VFXInstanceInfo { RendererController = instance.GetComponent<BaseVFXRendererController>() };
        }

        private VFXInstanceInfo GetVFXInstance(VFXParameters incParameters)
        {
            VFXInstanceInfo info;
            if (!instances.TryGetValue(incParameters.ID, out info))
            {
                info = CreateVFXInstance(incParameters);
                instances.Add(incParameters.ID, info);
            }
            return info;
        }
    }
}
