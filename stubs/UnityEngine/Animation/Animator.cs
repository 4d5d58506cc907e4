// Stand-in for the Unity engine: animators (parameters and layer weights kept so they read back; no clips are played).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] float m_Speed = 1f;
        Parameters parameters;
        int parametersOwner;

        // The parameter values belong to this animator: Instantiate's copy starts from the defaults, as in Unity.
        sealed class Parameters
        {
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly HashSet<string> triggers = new HashSet<string>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        }

        Parameters OwnParameters
        {
            get
            {
                if (parameters == null || parametersOwner != GetInstanceID()) { parameters = new Parameters(); parametersOwner = GetInstanceID(); }
                return parameters;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get => m_Speed; set => m_Speed = value; }

        /// <summary>
        /// Any name is stored and read back, where Unity warns and ignores parameters its
        /// controller does not define.
        /// </summary>
        public void SetFloat(string name, float value) => OwnParameters.floats[name] = value;
        public float GetFloat(string name) => OwnParameters.floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetBool(string name, bool value) => OwnParameters.bools[name] = value;
        public bool GetBool(string name) => OwnParameters.bools.TryGetValue(name, out var v) ? v : OwnParameters.triggers.Contains(name);

        // A trigger stays set until ResetTrigger (no state machine consumes it here); GetBool reads it, as in Unity.
        public void SetTrigger(string name) => OwnParameters.triggers.Add(name);
        public void ResetTrigger(string name) => OwnParameters.triggers.Remove(name);

        public void SetLayerWeight(int layerIndex, float weight) => OwnParameters.layerWeights[layerIndex] = weight;
        public float GetLayerWeight(int layerIndex) => OwnParameters.layerWeights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f;
    }
}
