// Stand-in for the Unity engine's sound, particles and UI text, and the UnityAction delegate:
// each keeps only the state the scripts set and read.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.SceneManagement
{
    // Purhaser imports this namespace and calls nothing in it.
    public static class SceneManager
    {
    }
}
