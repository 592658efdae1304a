// Stand-in for UnityEngine's ParticleSystem (Unity engine): keeps whether it plays; no particles are made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }
}
