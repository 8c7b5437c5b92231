using System.Collections.Generic;

/// <summary>
/// What an event effect works on: the run, the event's context variables (saved with each page)
/// and the result lines that the window shows after the choice.
/// </summary>
public class EventExecutionContext
{
    public RunData runData;

    /// <summary>
    /// Context variables by name; saved as EventSaveData.contextVars and restored with the page.
    /// </summary>
    public Dictionary<string, string> variables;

    /// <summary>
    /// The lines reported by the effects of the last choice; the window shows them joined by newlines.
    /// </summary>
    public List<string> resultLines = new List<string>();

    /// <summary>
    /// Set by StartBattleEffect: when the window closes it enters runData.pendingBattleType.
    /// </summary>
    public bool startBattle;

    public EventExecutionContext(RunData runData, Dictionary<string, string> variables)
    {
        this.runData = runData;
        this.variables = variables;
    }
}
