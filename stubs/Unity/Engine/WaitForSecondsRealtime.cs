// A stand-in for the Unity engine (not the engine): a wait of some seconds of unscaled simulated time.
namespace UnityEngine
{
    /// <summary>Waits the given seconds of unscaled time from its creation.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float end;

        /// <summary>Waits <paramref name="time"/> seconds.</summary>
        public WaitForSecondsRealtime(float time) => end = Time.realtimeSinceStartup + time;

        /// <summary>True until the time has passed.</summary>
        public override bool keepWaiting => Time.realtimeSinceStartup < end;
    }
}
