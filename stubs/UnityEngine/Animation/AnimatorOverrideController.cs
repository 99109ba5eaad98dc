// Stand-in for UnityEngine.AnimatorOverrideController (the Unity engine is not on these machines): a controller that
// plays another one's states with some of its clips replaced. A clip is named by the original clip it replaces;
// an animator playing the override controller plays the replacement at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's runtimeAnimatorController and overridesCount are absent: the base controller is set
    /// only through the constructor or serialization.
    /// </summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        private readonly Dictionary<AnimationClip, AnimationClip> replacements = new Dictionary<AnimationClip, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            m_Controller = controller;
        }

        /// <summary>The clip played in place of the original clip of that name (the original itself when it is not
        /// overridden; null when the controller has no clip of that name). Setting null removes the override.</summary>
        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip original = FindOriginal(name);
                return original == null ? null : EffectiveClip(original);
            }
            set
            {
                AnimationClip original = FindOriginal(name);
                if (original != null)
                    Replace(original, value);
            }
        }

        /// <summary>Fills the list with each original clip and its replacement (null when it has none).</summary>
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            if (overrides == null)
                throw new ArgumentNullException("overrides");
            overrides.Clear();
            foreach (AnimationClip original in OriginalClips.Where(clip => !ReferenceEquals(clip, null)))
            {
                AnimationClip replacement;
                replacements.TryGetValue(original, out replacement);
                overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(original, replacement));
            }
        }

        /// <summary>Replaces each original clip of the list (the controller's own; others are skipped) by its value.</summary>
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            if (overrides == null)
                throw new ArgumentNullException("overrides");
            AnimationClip[] originals = OriginalClips;
            foreach (KeyValuePair<AnimationClip, AnimationClip> pair in overrides)
                if (!ReferenceEquals(pair.Key, null) && originals.Contains(pair.Key))
                    Replace(pair.Key, pair.Value);
        }

        internal override string[] Layers
        {
            get { return m_Controller != null ? m_Controller.Layers : new string[0]; }
        }

        internal override AnimationClip[] OriginalClips
        {
            get { return m_Controller != null ? m_Controller.OriginalClips : new AnimationClip[0]; }
        }

        internal override Dictionary<string, Vector3> RootMotions
        {
            get { return m_Controller != null ? m_Controller.RootMotions : new Dictionary<string, Vector3>(); }
        }

        internal override AnimationClip EffectiveClip(AnimationClip original)
        {
            AnimationClip replacement;
            if (ReferenceEquals(original, null))
                return null;
            if (replacements.TryGetValue(original, out replacement) && replacement != null)
                return replacement;
            return m_Controller != null ? m_Controller.EffectiveClip(original) : original;
        }

        private AnimationClip FindOriginal(string name)
        {
            return OriginalClips.FirstOrDefault(clip => clip != null && clip.name == name);
        }

        private void Replace(AnimationClip original, AnimationClip replacement)
        {
            if (replacement == null)
                replacements.Remove(original);
            else
                replacements[original] = replacement;
        }
    }
}
