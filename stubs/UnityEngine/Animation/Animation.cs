// Engine stand-in for UnityEngine.Animation, AnimationState and AnimationClip: nothing is animated; Play records
// the clip playing, and a clip name the component does not know yet gets a blank clip (length 0).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private AnimationClip() { }

        internal static AnimationClip Blank(string name) { return new AnimationClip { name = name }; }

        public float length { get; internal set; }
    }

    public sealed class AnimationState
    {
        internal AnimationState(AnimationClip clip) { this.clip = clip; }

        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
    }

    public sealed class Animation : Behaviour
    {
        [SerializeField] private AnimationClip m_Animation;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        [NonSerialized] private readonly Dictionary<string, AnimationClip> added = new Dictionary<string, AnimationClip>();
        [NonSerialized] private string playing;

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        /// <summary>
        /// Unknown names, here and through GetClip, get a cached blank clip of length 0, where
        /// Unity returns null.
        /// </summary>
        public AnimationState this[string name] { get { return new AnimationState(GetClip(name)); } }

        public AnimationClip GetClip(string name)
        {
            foreach (AnimationClip c in m_Animations) if (c != null && c.name == name) return c;
            if (m_Animation != null && m_Animation.name == name) return m_Animation;
            AnimationClip blank;
            if (!added.TryGetValue(name, out blank)) added[name] = blank = AnimationClip.Blank(name);
            return blank;
        }

        public bool Play()
        {
            playing = m_Animation == null ? "" : m_Animation.name;
            // Always true, even with no clip, where Unity returns false when nothing can be
            // played.
            return true;
        }

        public bool Play(string animation)
        {
            playing = GetClip(animation).name;
            return true;
        }
    }
}
