/// <summary>
/// Two spotlight shapes, with Circle at zero, so an unset field reads as Circle.
/// </summary>
public enum SpotlightShape
{
    Circle,
    Rectangle
}
