// A stand-in for the Unity engine (not the engine): keyboard and mouse state, fed by the host and tests.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Polled input. Simulated presses count as "down" during the next frame only.</summary>
    public static class Input
    {
        private static HashSet<KeyCode> pendingKeys = new(), keys = new();
        private static HashSet<int> pendingButtons = new(), buttons = new();

        /// <summary>The pointer position in screen pixels.</summary>
        public static Vector3 mousePosition { get; private set; }

        /// <summary>True during the frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>True during the frame after the mouse button was pressed.</summary>
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);

        /// <summary>Presses a key for the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) => pendingKeys.Add(key);

        /// <summary>Presses a mouse button for the next frame.</summary>
        public static void SimulateMouseButtonDown(int button) => pendingButtons.Add(button);

        /// <summary>Moves the pointer.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Makes the pending presses current (start of a frame).</summary>
        internal static void BeginFrame()
        {
            (keys, pendingKeys) = (pendingKeys, new HashSet<KeyCode>());
            (buttons, pendingButtons) = (pendingButtons, new HashSet<int>());
        }

        /// <summary>Forgets every press and the pointer position.</summary>
        internal static void Clear()
        {
            pendingKeys.Clear();
            keys.Clear();
            pendingButtons.Clear();
            buttons.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
