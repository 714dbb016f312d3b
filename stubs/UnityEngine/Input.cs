// Stand-in for UnityEngine.Input: answers from the state that the Player sets; there is no touch screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Per mouse button: the frame it went down and the frame it went up.
        static readonly Dictionary<int, int> sButtonDown = new Dictionary<int, int>();
        static readonly Dictionary<int, int> sButtonUp = new Dictionary<int, int>();
        static readonly HashSet<int> sButtonHeld = new HashSet<int>();
        static readonly Dictionary<KeyCode, int> sKeyDown = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> sKeyHeld = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get { return 0; } }

        public static bool anyKeyDown
        {
            get { return sKeyDown.ContainsValue(Time.frameCount) || sButtonDown.ContainsValue(Time.frameCount); }
        }

        public static bool GetKey(KeyCode key) { return sKeyHeld.Contains(key); }
        public static bool GetMouseButton(int button) { return sButtonHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return At(sButtonDown, button); }
        public static bool GetMouseButtonUp(int button) { return At(sButtonUp, button); }

        static bool At<T>(Dictionary<T, int> frames, T key)
        {
            int f;
            return frames.TryGetValue(key, out f) && f == Time.frameCount;
        }

        // Stand-in only: the Player (or a test) sets the mouse and keys here; a change made between
        // frames shows in the next frame.
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        public static void SetMouseButton(int button, bool down)
        {
            if (down ? !sButtonHeld.Add(button) : !sButtonHeld.Remove(button)) return;
            (down ? sButtonDown : sButtonUp)[button] = Time.frameCount + 1;
        }

        // A click that the UI camera delivers at once: the button went down and up in this frame.
        public static void ClickMouseButton(int button)
        {
            sButtonDown[button] = sButtonUp[button] = Time.frameCount;
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down ? !sKeyHeld.Add(key) : !sKeyHeld.Remove(key)) return;
            if (down) sKeyDown[key] = Time.frameCount + 1;
        }
    }
}
