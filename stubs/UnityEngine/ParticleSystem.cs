// Stand-in for UnityEngine.ParticleSystem (Unity is not here): nothing is drawn; it only knows
// whether it was played.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }
}
