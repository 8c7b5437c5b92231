// A stand-in for the Unity engine (not the engine): the setter delegate of DOTween.To.
namespace DG.Tweening
{
    /// <summary>Writes each value a generic tween produces.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}
