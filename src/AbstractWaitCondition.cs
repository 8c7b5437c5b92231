using System;

[Serializable]
public abstract class AbstractWaitCondition
{
    /// <summary>Record baseline state (e.g. HP) when this step begins.</summary>
    public abstract void Snapshot();

    /// <summary>Return true once the condition is satisfied. Only called after Snapshot.</summary>
    public abstract bool IsComplete();
}
