// A stand-in for the Unity engine (not the engine): the getter delegate of DOTween.To.
namespace DG.Tweening
{
    /// <summary>Reads the current value a generic tween starts from.</summary>
    public delegate T DOGetter<out T>();
}
