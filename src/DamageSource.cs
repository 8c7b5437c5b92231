/// <summary>
/// Records where damage came from for later reporting; detail depends on category.
/// </summary>
public struct DamageSource {
    public DamageCategory category;
    public string detail; // card name, chain key (e.g. "Cthulhu.OnHit"), or enemy name

    public DamageSource(DamageCategory category, string detail) {
        this.category = category;
        this.detail = detail;
    }

    /// <summary>
    /// Detail is null here, so readers of detail must allow null.
    /// </summary>
    public static DamageSource Unknown => new DamageSource(DamageCategory.Unknown, null);
}
