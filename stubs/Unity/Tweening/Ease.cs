// A stand-in for the Unity engine (not the engine): the easing curves a tween can use.
namespace DG.Tweening
{
    /// <summary>Easing curves; the ones the game names are evaluated, any other is linear.</summary>
    public enum Ease
    {
        /// <summary>Straight line.</summary>
        Linear,
        /// <summary>Sine in.</summary>
        InSine,
        /// <summary>Sine out.</summary>
        OutSine,
        /// <summary>Sine in and out.</summary>
        InOutSine,
        /// <summary>Quadratic in.</summary>
        InQuad,
        /// <summary>Quadratic out (the default).</summary>
        OutQuad,
        /// <summary>Quadratic in and out.</summary>
        InOutQuad,
        /// <summary>Cubic out.</summary>
        OutCubic,
        /// <summary>Cubic in and out.</summary>
        InOutCubic
    }
}
