/// <summary>
/// Unit source choice between Caster and Target; Caster is zero, so an unset field reads as Caster.
/// </summary>
public enum UnitSource
{
    Caster,
    Target,
}
