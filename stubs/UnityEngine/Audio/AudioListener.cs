// Stand-in for UnityEngine.AudioListener (Unity is not here): the scene's ears; its volume is the
// master volume of a sound that is never made.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
