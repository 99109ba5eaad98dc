// Stand-in for UnityEngine.ParticleSystem (the Unity engine is not on these machines): whether the system plays.
// With Unity's defaults for a new system (play on awake, looping), it starts when its object becomes active and
// plays until Stop or until its object is deactivated; Play and Stop take the child systems along, as Unity's
// Play() and Stop() do. No particles are simulated, so Emit makes nothing that can be seen.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
                system.playing = system.gameObject.IsLive;
        }

        public void Stop()
        {
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
                system.playing = false;
        }

        public void Emit(int count)
        {
        }

        internal override void OnActivated()
        {
            playing = true;
        }

        internal override void OnDeactivated()
        {
            playing = false;
        }
    }
}
