// Stand-in for UnityEngine.Animation: its clips by name and which of them play; poses nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

        public WrapMode wrapMode;

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                return name != null && mStates.TryGetValue(name, out s) ? s : null;
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in mStates.Values)
                {
                    if (s.playing) return true;
                }
                return false;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            mStates[newName] = new AnimationState(this, clip, newName);
        }

        // Plays the named clip alone; false when there is no such clip.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            Stop();
            state.Play();
            return true;
        }

        // The fade is not modelled: the new clip takes over at once.
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Stop()
        {
            foreach (AnimationState s in mStates.Values) s.Stop();
        }

        public void Stop(string name)
        {
            AnimationState s = this[name];
            if (s != null) s.Stop();
        }
    }
}
