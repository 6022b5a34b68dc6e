// Stand-in for UnityEngine.Input and KeyCode: one pointer (mouse button 0) and keys, set by StandIn.SetPointer
// and StandIn.PressKey. Down/up flags hold for exactly the one frame after they were set.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        static Vector2 pointer;
        static bool held, pendingDown, pendingUp, down, up;
        static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0f);
        /// <summary>
        /// Buttons other than 0 always read false in this stub, unlike Unity, which also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && (held || down);
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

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
            keysDown = new HashSet<KeyCode>(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Clear()
        {
            pointer = Vector2.zero;
            held = pendingDown = pendingUp = down = up = false;
            pendingKeys.Clear();
            keysDown.Clear();
        }
    }
}
