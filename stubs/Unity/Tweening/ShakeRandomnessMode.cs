// A stand-in for the Unity engine (not the engine): the shake randomness setting (cosmetic).
namespace DG.Tweening
{
    /// <summary>How a shake picks its directions; ignored by the stand-in.</summary>
    public enum ShakeRandomnessMode
    {
        /// <summary>Fully random directions.</summary>
        Full,
        /// <summary>Balanced directions.</summary>
        Harmonic
    }
}
