// Stand-in for Unity's animation: an Animator keeps its parameters and plays the clips that its
// controller ties to a parameter's value, sending their events.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Component
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, int> values = new Dictionary<string, int>();
        Dictionary<AnimationClip, float> playing = new Dictionary<AnimationClip, float>();

        // A clip plays when its parameter takes its value, and stops when that parameter changes.
        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) != value)
            {
                values[name] = value;
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips.Where(c => c.parameter == name))
                {
                    playing.Remove(clip);
                    if (clip.value == value)
                    {
                        playing[clip] = 0;
                    }
                }
            }
        }

        // Host: reads a parameter back.
        public int GetInteger(string name)
        {
            int value;
            values.TryGetValue(name, out value);
            return value;
        }

        // Sends each event of a playing clip to this object at the event's time.
        internal void Step()
        {
            foreach (KeyValuePair<AnimationClip, float> p in playing.ToList())
            {
                float t = p.Value + Time.deltaTime;
                if (t >= p.Key.length)
                {
                    playing.Remove(p.Key);
                }
                else
                {
                    playing[p.Key] = t;
                }
                foreach (AnimationEvent e in p.Key.events.Where(e => e.time > p.Value && e.time <= t).ToList())
                {
                    gameObject.SendMessage(e.functionName, null);
                }
            }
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
