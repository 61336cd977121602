// Stand-in for UnityEngine's ParticleSystem (engine stand-in; no Unity here): no particles are simulated or drawn; a blank
// system is a one-shot of 1 s duration with 1 s lifetime at speed 1.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float duration = 1f;
        bool looping;
        float startLifetime = 1f;
        float simulationSpeed = 1f;

        /// <summary>
        /// Unity's main module can also set these values; this stub only reads them, so they stay
        /// at the blank system's values.
        /// </summary>
        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.duration; }
            }

            public bool loop
            {
                get { return system.looping; }
            }

            public MinMaxCurve startLifetime
            {
                get { return new MinMaxCurve(system.startLifetime); }
            }

            public float simulationSpeed
            {
                get { return system.simulationSpeed; }
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMax = constant;
            }

            public float constantMax { get; }
        }
    }
}
