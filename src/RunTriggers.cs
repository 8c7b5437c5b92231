using System;
using System.Collections.Generic;

/// <summary>
/// Manages handler registration for a single run.
/// Uses interface-based dispatch.
/// </summary>
public class RunTriggers
{
    List<HardcodedArtifact> handlers;

    public RunTriggers()
    {
        this.handlers = new List<HardcodedArtifact>();
    }

    /// <summary>
    /// Registering the same artifact twice has no effect, so it is never called twice for one
    /// trigger.
    /// </summary>
    public void Register(HardcodedArtifact artifact)
    {
        if (!handlers.Contains(artifact))
        {
            handlers.Add(artifact);
        }
    }

    public void Unregister(HardcodedArtifact artifact)
    {
        handlers.Remove(artifact);
    }

    /// <summary>
    /// Fire a trigger. Only handlers implementing the specific IHandles&lt;T&gt; interface
    /// are called.
    /// </summary>
    public void Fire<T>(T args)
    {
        // Iterate over a copy to avoid modification-during-iteration issues
        foreach (var handler in new List<HardcodedArtifact>(handlers))
        {
            // Dispatch is by exact generic type, so a handler must implement IHandles for the same
            // args class that is fired.
            if (handler is IHandles<T> typed)
            {
                typed.Execute(args);
            }
        }
    }

    public void Clear()
    {
        handlers.Clear();
    }
}
