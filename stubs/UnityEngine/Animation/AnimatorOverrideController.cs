// Stand-in for UnityEngine.AnimatorOverrideController (Unity is not here): a controller that wraps
// another one and replaces some of its clips, named by the clip they replace.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>The clip that replaces the named one, or null when it is not replaced.</summary>
        public AnimationClip this[string name]
        {
            get { return overrides.TryGetValue(name, out AnimationClip clip) ? clip : null; }
            set { overrides[name] = value; }
        }
    }
}
