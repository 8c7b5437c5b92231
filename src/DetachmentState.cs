/// <summary>
/// Interaction states for a detachable element: idle, hovered or dragged.
/// </summary>
public enum DetachmentState
{
    Idle,
    Hovered,
    Dragged,
}
