// Stand-in for Unity's keyboard input: the host simulates a key press, which counts as down during the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly object gate = new object();
        private static HashSet<KeyCode> next = new HashSet<KeyCode>();
        private static HashSet<KeyCode> current = new HashSet<KeyCode>();

        // Stand-in only: the key counts as GetKeyDown and GetKey during the next frame only.
        public static void SimulateKey(KeyCode key)
        {
            lock (gate)
            {
                next.Add(key);
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return current.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        /// <summary>
        /// Unlike Unity, where GetKey stays true on every frame a key is held down, here it differs
        /// from GetKeyDown in nothing.
        /// </summary>
        public static bool GetKey(KeyCode key)
        {
            return current.Contains(key);
        }

        public static bool GetKey(string name)
        {
            return GetKey(KeyFromName(name));
        }

        private static KeyCode KeyFromName(string name)
        {
            string n = name == null ? "" : name.Trim().ToLowerInvariant();
            switch (n)
            {
                case "enter":
                    return KeyCode.KeypadEnter;
                case "return":
                    return KeyCode.Return;
                case "tab":
                    return KeyCode.Tab;
                case "space":
                    return KeyCode.Space;
                case "escape":
                    return KeyCode.Escape;
                case "backspace":
                    return KeyCode.Backspace;
                case "delete":
                    return KeyCode.Delete;
                case "up":
                    return KeyCode.UpArrow;
                case "down":
                    return KeyCode.DownArrow;
                case "left":
                    return KeyCode.LeftArrow;
                case "right":
                    return KeyCode.RightArrow;
            }
            // Only the names above and single letters or digits resolve here. Other names that
            // Unity accepts, such as "f1" or "left shift", throw the ArgumentException below.
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z')
            {
                return (KeyCode)n[0];
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                return (KeyCode)n[0];
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        internal static void BeginFrame()
        {
            lock (gate)
            {
                current = next;
                next = new HashSet<KeyCode>();
            }
        }

        internal static void EndFrame()
        {
            current = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            lock (gate)
            {
                next = new HashSet<KeyCode>();
                current = new HashSet<KeyCode>();
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        LeftShift = 304,
        LeftControl = 306
    }
}
