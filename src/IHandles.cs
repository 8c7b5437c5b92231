/// <summary>
/// Handles one trigger argument type; artifacts implement it once for each trigger.
/// </summary>
public interface IHandles<T>
{
    void Execute(T trigger);
}
