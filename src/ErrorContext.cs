using System;
using System.Collections.Generic;

/// <summary>
/// A breadcrumb trail of the last game actions, attached to bug reports.
/// </summary>
public static class ErrorContext
{
    private const int MaxLines = 50;
    private static readonly Queue<string> trail = new Queue<string>();

    /// <summary>
    /// Adds a timestamped line; the oldest line drops out once the trail holds MaxLines.
    /// </summary>
    public static void Log(string message)
    {
        if (trail.Count == MaxLines)
            trail.Dequeue();
        trail.Enqueue($"{DateTime.Now:HH:mm:ss.fff} {message}");
    }

    /// <summary>
    /// The trail, oldest line first, one line per action.
    /// </summary>
    public static string GetTrail()
    {
        return string.Join("\n", trail);
    }
}
