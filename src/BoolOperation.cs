/// <summary>
/// Comparison and logical operators for evaluating boolean conditions.
/// </summary>
public enum BoolOperation
{
    Equal,
    Less,
    LessOrEqual,
    Greater,
    GreaterOrEqual,
    And,
    Or,
}
