/// <summary>
/// An event outcome that runs against an event execution context.
/// </summary>
public interface IEventEffect
{
    void Execute(EventExecutionContext ctx);
}
