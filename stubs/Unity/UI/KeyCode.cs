// A stand-in for the Unity engine (not the engine): keyboard key codes.
namespace UnityEngine
{
    /// <summary>Keys a host can name (Unity's numbering).</summary>
    public enum KeyCode
    {
        /// <summary>No key.</summary>
        None = 0,
        /// <summary>Backspace.</summary>
        Backspace = 8,
        /// <summary>Tab.</summary>
        Tab = 9,
        /// <summary>Return.</summary>
        Return = 13,
        /// <summary>Escape.</summary>
        Escape = 27,
        /// <summary>Space.</summary>
        Space = 32,
        /// <summary>Digit keys.</summary>
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        /// <summary>Letter keys.</summary>
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        /// <summary>Arrow keys.</summary>
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        /// <summary>Function keys.</summary>
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    }
}
