/// <summary>
/// Music modes, with None at zero, so an unset field means no mode.
/// </summary>
public enum MusicMode
{
    None,
    Menu,
    Map,
    Battle,
    Event
}
