// A stand-in for the Unity engine (not the engine): the tween callback delegate.
namespace DG.Tweening
{
    /// <summary>A callback fired by a tween (OnComplete, OnKill, sequence callbacks).</summary>
    public delegate void TweenCallback();
}
