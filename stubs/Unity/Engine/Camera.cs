// A stand-in for the Unity engine (not the engine): the camera, only passed as null to screen conversions.
namespace UnityEngine
{
    /// <summary>A camera; inert.</summary>
    public sealed class Camera : Behaviour
    {
    }
}
