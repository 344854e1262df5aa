// Stand-in for the Unity engine: an Animator that plays the first clip of its controller when it is
// enabled and on a trigger, calling the clip's animation events on the object's scripts as their times come.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> events = new();

        public float length { get; set; }

        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = Array.Empty<AnimationClip>();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Bools = new();
        AnimationClip m_Playing;
        float m_PlayTime;
        int m_Fired;

        [field: SerializeField] public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(int id, bool value) => m_Bools[id] = value;

        /// <summary>
        /// Every trigger, whatever its id, restarts the controller's first clip, and SetBool only
        /// stores its value; Unity's Animator instead drives its state machine with them.
        /// </summary>
        public void SetTrigger(int id) => Play();

        void OnEnable() => Play();

        void Play()
        {
            m_Playing = runtimeAnimatorController?.animationClips.FirstOrDefault();
            m_PlayTime = 0f;
            m_Fired = 0;
        }

        void Update()
        {
            if (m_Playing == null) return;
            m_PlayTime += Time.deltaTime;
            var clip = m_Playing;
            foreach (var evt in clip.events.OrderBy(e => e.time).Skip(m_Fired).TakeWhile(e => e.time <= m_PlayTime + 1e-4f).ToList())
            {
                m_Fired++;
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Call(script, evt.functionName);
            }
            if (m_Playing == clip && m_PlayTime >= clip.length && m_Fired >= clip.events.Count) m_Playing = null;
        }
    }
}
