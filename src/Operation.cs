/// <summary>
/// Six operation kinds, Add through Max, numbered zero to five in declaration order.
/// </summary>
public enum Operation
{
    Add,
    Sub,
    Mul,
    Div,
    Min,
    Max
}
