// Stand-in for Unity (the engine) — plain, for this project: the legacy Animation component.
// Art is missing: clips are blank placeholders with a length; states only keep time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        /// <summary>
        /// Unity derives a clip's length from its curves and offers no setter; here every clip
        /// lasts 2 seconds unless it is set.
        /// </summary>
        public float length { get; set; } = 2f;
    }

    [Serializable]
    public sealed class AnimationState
    {
        public AnimationClip clip;
        public string name;
        public float time, speed = 1f;
        public bool enabled;
        public float length => clip != null ? clip.length : 0f;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] => m_States.Find(s => s.name == name);
        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: the clip is null"); return; }
            RemoveClip(newName);
            m_States.Add(new AnimationState { clip = clip, name = newName });
        }
        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            var st = this[animation];
            if (st == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != st) { s.enabled = false; s.time = 0; }
            if (!st.enabled) st.time = 0;
            st.enabled = true;
            return true;
        }
        public void Stop() { foreach (var s in m_States) { s.enabled = false; s.time = 0; } }

        internal void Tick(float dt)
        {
            foreach (var s in m_States)
            {
                if (!s.enabled) continue;
                s.time += dt * s.speed;
                if (s.time >= s.length || s.time < 0) { s.enabled = false; s.time = 0; }
            }
        }
    }

    // Placeholders: present on objects, with nothing to do here.
    public sealed class Animator : Behaviour { }
    /// <summary>
    /// Unity's AudioSource plays sound; this one has no members at all.
    /// </summary>
    public sealed class AudioSource : Behaviour { }
}
