// Stand-in for Unity's animation: an Animator keeps its parameters; a controller lists its clips.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, int> values = new Dictionary<string, int>();

        public void SetInteger(string name, int value)
        {
            values[name] = value;
        }

        // Host: reads a parameter back.
        public int GetInteger(string name)
        {
            int value;
            values.TryGetValue(name, out value);
            return value;
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}
