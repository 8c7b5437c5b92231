/// <summary>
/// Kinds of annotation: status, card, artifact, keyword, term, card type, class.
/// </summary>
public enum AnnotationType
{
    Status,
    Card,
    Artifact,
    Keyword,
    Term,
    CardType,
    Class,
}
