/// <summary>
/// Tabs in the collection screen: cards, classes and artifacts.
/// </summary>
public enum CollectionTab
{
    Cards,
    Classes,
    Artifacts,
}
