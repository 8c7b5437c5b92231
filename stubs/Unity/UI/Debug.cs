// A stand-in for the Unity engine (not the engine): console logging to stderr.
using System;

namespace UnityEngine
{
    /// <summary>Log messages, written to the standard error stream.</summary>
    public static class Debug
    {
        /// <summary>Writes an information line.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        /// <summary>Writes a warning line.</summary>
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        /// <summary>Writes an error line.</summary>
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
