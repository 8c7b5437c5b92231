/// <summary>
/// Carries a mutable draw count, which starts at zero, through a trigger.
/// </summary>
public class DrawsTriggerArgs
{
    public int count = 0;
}
