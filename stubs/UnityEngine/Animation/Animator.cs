// Engine stand-in for UnityEngine.Animator, AnimatorStateInfo, RuntimeAnimatorController and
// AnimatorOverrideController: nothing is animated; the animator keeps its parameters and the state last played,
// which GetCurrentAnimatorStateInfo reports (IsName matches a state's name or its "Layer.Name" path).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController() { }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get { AnimationClip c; return overrides.TryGetValue(name, out c) ? c : null; }
            set { overrides[name] = value; }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        internal int hash;

        private static string Short(string n) { return n.Substring(n.LastIndexOf('.') + 1); }

        public bool IsName(string name)
        {
            if (name == null) return false;
            if (this.name != null) return this.name == name || Short(this.name) == Short(name);
            return hash != 0 && (Animator.Hash(name) == hash || Animator.Hash(Short(name)) == hash);
        }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;
        [NonSerialized] private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] private AnimatorStateInfo state;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        [field: NonSerialized] public float speed { get; set; } = 1f;

        internal static int Hash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s) h = (h ^ c) * 16777619;
                return h;
            }
        }

        /// <summary>
        /// The trigger stays true until it is set again, because no state machine consumes it as
        /// Unity's does.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }

        /// <summary>
        /// Layer and normalizedTime are ignored, and the state changes at once with no transition,
        /// so IsInTransition is always false.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = new AnimatorStateInfo { name = stateName, hash = Hash(stateName) };
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            state = new AnimatorStateInfo { hash = stateNameHash };
        }

        /// <summary>
        /// layerIndex is ignored, so every layer reports the one state played last.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }
        public bool IsInTransition(int layerIndex) { return false; }
        public void StopPlayback() { }
    }
}
