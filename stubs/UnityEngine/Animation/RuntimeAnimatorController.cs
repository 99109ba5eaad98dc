// Stand-in for UnityEngine.RuntimeAnimatorController (the Unity engine is not on these machines): an animator
// controller's layers and clips. Its state machine is not here: each layer rests in one state, which plays the clip
// of the same index (the base layer the first clip, the next layer the second; a layer past the clips has an empty
// state). A controller that Resources loads has one layer, "Base Layer", and no clips. The root motion of its
// locomotion clips is given per float parameter (see RootMotion): the animator moves its object by it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [SerializeField]
        private string[] m_Layers = { "Base Layer" };

        [SerializeField]
        private AnimationClip[] m_Clips = new AnimationClip[0];

        private readonly Dictionary<string, Vector3> rootMotion = new Dictionary<string, Vector3>();

        protected RuntimeAnimatorController()
        {
        }

        /// <summary>Stand-in only: a controller of these layers (the first is the base layer) and these clips; each
        /// layer plays the clip of its index, the clips past the layers are the controller's other clips.</summary>
        public RuntimeAnimatorController(string[] layers, params AnimationClip[] clips)
        {
            m_Layers = layers.ToArray();
            m_Clips = clips.ToArray();
        }

        /// <summary>Stand-in only: the root motion that the clips blended by that float parameter give: per second,
        /// that velocity (in the object's own space) times the parameter's value.</summary>
        public RuntimeAnimatorController RootMotion(string parameter, Vector3 velocity)
        {
            rootMotion[parameter] = velocity;
            return this;
        }

        /// <summary>The clips that the controller plays, overridden ones included.</summary>
        public AnimationClip[] animationClips
        {
            get { return OriginalClips.Select(EffectiveClip).ToArray(); }
        }

        internal virtual string[] Layers
        {
            get { return m_Layers; }
        }

        /// <summary>The clips of the controller itself, which an override controller replaces by name.</summary>
        internal virtual AnimationClip[] OriginalClips
        {
            get { return m_Clips; }
        }

        internal virtual Dictionary<string, Vector3> RootMotions
        {
            get { return rootMotion; }
        }

        internal virtual AnimationClip EffectiveClip(AnimationClip original)
        {
            return original;
        }

        /// <summary>The clip that the layer's state plays, or null for an empty state.</summary>
        internal AnimationClip LayerClip(int layer)
        {
            AnimationClip[] originals = OriginalClips;
            return layer < originals.Length ? EffectiveClip(originals[layer]) : null;
        }
    }
}
