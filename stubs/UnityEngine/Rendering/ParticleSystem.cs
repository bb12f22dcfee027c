// Engine stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: no particles are made; a system keeps
// its start values and a playing flag that Play/Stop set (for its child systems too) and IsAlive reads.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [System.NonSerialized] private bool playing;

        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;

        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }

        public bool IsAlive()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) if (p.playing) return true;
            return false;
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
    }
}
