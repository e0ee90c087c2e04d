// Stand-in for Unity's animation: an Animator keeps its parameters; a controller lists its clips,
// each tied to a parameter's value.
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
        internal string parameter;
        internal int value;
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        // Host: a clip that the controller ties to a parameter taking a value.
        public AnimationClip(string parameter, int value, float length)
        {
            this.parameter = parameter;
            this.value = value;
            this.length = length;
        }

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
