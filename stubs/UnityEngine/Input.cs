// Stand-in for UnityEngine.Input and KeyCode: one pointer (mouse button 0) and keys, set by StandIn.SetPointer
// and StandIn.PressKey. Down/up flags hold for exactly the one frame after they were set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static Vector2 pointer;
        static bool held, pendingDown, pendingUp, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0f);
        public static int touchCount => 0;
        public static bool anyKeyDown => down || keysDown.Count > 0;
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKey(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        internal static void SetPointer(Vector2 position, bool isDown)
        {
            pointer = position;
            if (isDown && !held) pendingDown = true;
            if (!isDown && held) pendingUp = true;
            held = isDown;
        }

        internal static void Press(KeyCode key) => pendingKeys.Add(key);

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
            keysUp = keysDown;
            keysDown = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Clear()
        {
            pointer = Vector2.zero;
            held = pendingDown = pendingUp = down = up = false;
            pendingKeys.Clear();
            keysDown.Clear();
            keysUp.Clear();
        }
    }
}
