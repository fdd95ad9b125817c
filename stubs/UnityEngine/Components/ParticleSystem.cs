/* Stand-in for the Unity engine (UnityEngine): ParticleSystem as a plain holder (play state, start speed, emission rate). */
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        MinMaxCurve _startSpeed, _rateOverTime;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        // Modules are views onto their system: setting a property on a copy changes the system.
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public MinMaxCurve startSpeed { get => _system._startSpeed; set => _system._startSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public MinMaxCurve rateOverTime { get => _system._rateOverTime; set => _system._rateOverTime = value; }
        }
    }
}
