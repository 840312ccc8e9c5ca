// Stand-in for UnityEngine.AudioSource (Unity is not here): keeps what it plays, makes no sound. A
// played clip runs for its length in real time (a clip of length 0 ends at once) unless it loops;
// one-shots run beside it. With playOnAwake it plays its clip whenever it is enabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> sources = new List<AudioSource>();

        [SerializeField] AudioClip clipRef;
        [SerializeField] float volumeValue = 1f;
        [SerializeField] bool loopFlag;
        [SerializeField] bool playOnAwakeFlag = true;
        bool playing;
        float position;
        readonly List<float> oneShotsLeft = new List<float>();

        static AudioSource() { EngineLoop.EngineUpdate += TickAll; }
        AudioSource() { sources.Add(this); }

        public AudioClip clip { get { return clipRef; } set { clipRef = value; } }
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
        public bool loop { get { return loopFlag; } set { loopFlag = value; } }
        /// <summary>The play position in seconds; set before Play to start there.</summary>
        public float time { get { return position; } set { position = value; } }
        public bool isPlaying { get { return playing || oneShotsLeft.Count > 0; } }

        public void Play()
        {
            if (!CanPlay() || clipRef == null) return;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (CanPlay()) oneShotsLeft.Add(clip.length);
        }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        void OnEnable() { if (playOnAwakeFlag) Play(); }

        void OnDisable()
        {
            Stop();
            oneShotsLeft.Clear();
        }

        static void TickAll()
        {
            sources.RemoveAll(s => s.destroyed);
            foreach (AudioSource s in sources.ToArray())
                if (!s.destroyed && s.isPlaying) s.Tick(Time.unscaledDeltaTime);
        }

        void Tick(float dt)
        {
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
            {
                oneShotsLeft[i] -= dt;
                if (oneShotsLeft[i] <= 1e-4f) oneShotsLeft.RemoveAt(i);
            }
            if (!playing) return;
            float length = clipRef != null ? clipRef.length : 0f;
            position += dt;
            if (position < length - 1e-4f) return;
            if (loopFlag && length > 0f) position %= length;
            else Stop();
        }
    }
}
