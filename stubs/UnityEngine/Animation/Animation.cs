// Stand-in for UnityEngine.Animation, the legacy animation component (Unity is not here): Play starts
// its clip, which plays for the clip's length (nothing moves); Stop ends it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        static readonly List<Animation> all = new List<Animation>();

        [SerializeField] AnimationClip clipRef;
        float playedTime = -1f;

        static Animation() { EngineLoop.EngineUpdate += TickAll; }
        Animation() { all.Add(this); }

        public AnimationClip clip { get { return clipRef; } set { clipRef = value; } }
        public bool isPlaying { get { return playedTime >= 0f; } }

        public bool Play()
        {
            if (clipRef == null) return false;
            playedTime = 0f;
            return true;
        }

        public void Stop() { playedTime = -1f; }

        static void TickAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (Animation a in all.ToArray())
            {
                if (!a.isPlaying || !a.isActiveAndEnabled) continue;
                a.playedTime += Time.deltaTime;
                if (a.clipRef == null || a.playedTime >= a.clipRef.length - 1e-4f) a.Stop();
            }
        }
    }
}
