/// <summary>
/// Five named calculator variable slots.
/// </summary>
public enum CalculatorSlot
{
    Var1,
    Var2,
    Var3,
    Var4,
    Var5,
}
