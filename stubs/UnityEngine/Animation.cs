// Stand-in for Unity's engine API (legacy Animation and audio): a plain replacement written for this project, not
// Unity. No curves are sampled and no sound is made; only timing, events and flags.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal List<AnimationEvent> events = new List<AnimationEvent>();

        public float length { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    // Sent to the Animation's GameObject (SendMessage) when playback passes `time`.
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;

        // Enabling a state plays it.
        public bool enabled { get; set; }

        public float length
        {
            get { return clip.length; }
        }
    }

    public class Animation : Component, IEnumerable
    {
        List<AnimationState> states = new List<AnimationState>();

        // The default clip, played by Play().
        public AnimationClip clip { get; set; }

        public bool isPlaying
        {
            get { return states.Any(s => s.enabled); }
        }

        public AnimationState this[string name]
        {
            get { return states.FirstOrDefault(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            if (!states.Any(s => s.clip == clip))
            {
                AddClip(clip, clip.name);
            }
            return Play(states.First(s => s.clip == clip).name);
        }

        // Stops the other states; the played one keeps its time.
        public bool Play(string animation)
        {
            AnimationState st = this[animation];
            if (st == null)
            {
                return false;
            }
            foreach (AnimationState s in states)
            {
                if (s != st)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            st.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }

        internal override Component Copy()
        {
            Animation a = (Animation)base.Copy();
            a.states = states.Select(s => new AnimationState { name = s.name, clip = s.clip }).ToList();
            return a;
        }

        // Moves enabled states on by dt * speed, fires the events passed and stops states that reach the end.
        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.enabled)
                {
                    continue;
                }
                float from = s.time, to = from + dt * s.speed, len = s.clip.length;
                foreach (AnimationEvent e in s.clip.events.ToArray())
                {
                    if (e.time >= from && (e.time < to || (to >= len && e.time <= len)))
                    {
                        gameObject.SendMessage(e.functionName, e.stringParameter);
                    }
                }
                s.time = to;
                if (to >= len)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public enum AudioRolloffMode
    {
        Linear
    }

    // Plays for clip.length / pitch seconds of game time, or until Stop when looping.
    public class AudioSource : Component
    {
        double start;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float panLevel { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || EngineLoop.now < start + clip.length / System.Math.Abs(pitch)); }
        }

        public void Play()
        {
            playing = true;
            start = EngineLoop.now;
        }

        // The 3.x delayed start: delay in samples at 44100 Hz.
        public void Play(ulong delay)
        {
            Play();
            start += delay / 44100.0;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
