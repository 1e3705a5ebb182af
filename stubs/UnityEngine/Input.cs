// Stands in for the Unity engine (UnityEngine): keyboard Input, fed by Engine.Step with the keys held
// in each frame. KeyCode values are Unity's.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        R = 114,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        // Held this frame.
        public static bool GetKey(KeyCode key) { return held.Contains(key); }

        // Held this frame but not the one before.
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }

        // Held the frame before but not this one.
        public static bool GetKeyUp(KeyCode key) { return heldBefore.Contains(key) && !held.Contains(key); }

        internal static void NextFrame(KeyCode[] keys)
        {
            heldBefore = held;
            held = new HashSet<KeyCode>(keys);
        }

        internal static void Reset()
        {
            held = new HashSet<KeyCode>();
            heldBefore = new HashSet<KeyCode>();
        }
    }
}
