// Stand-in for UnityEngine's Input, KeyCode and Touch (Unity engine): keys, mouse and touches that the stand-in's
// callers simulate. A press, release or tap shows in the frame after the call (Time.frameCount + 1) only; a mouse
// button stays held from its press to its release.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public struct Touch
    {
        public int tapCount { get; set; }
    }

    public static class Input
    {
        private static readonly Dictionary<KeyCode, int> KeyDownFrame = new Dictionary<KeyCode, int>();
        private static readonly Dictionary<int, int> MouseDownFrame = new Dictionary<int, int>();
        private static readonly Dictionary<int, int> MouseUpFrame = new Dictionary<int, int>();
        private static Touch _touch;
        private static int _touchFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        public static int touchCount { get { return Time.frameCount == _touchFrame ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return _touch;
        }

        public static bool GetKeyDown(KeyCode key) { return InFrame(KeyDownFrame, key); }

        public static bool GetMouseButtonDown(int button) { return InFrame(MouseDownFrame, button); }

        public static bool GetMouseButtonUp(int button) { return InFrame(MouseUpFrame, button); }

        // Held from the frame of the press up to the frame before the release.
        public static bool GetMouseButton(int button)
        {
            int down, up;
            if (!MouseDownFrame.TryGetValue(button, out down) || down > Time.frameCount) return false;
            return !(MouseUpFrame.TryGetValue(button, out up) && up <= Time.frameCount && up >= down);
        }

        // Stand-in only: the key goes down in the next frame.
        public static void SimulateKeyDown(KeyCode key) { KeyDownFrame[key] = Time.frameCount + 1; }

        // Stand-in only: the pointer moves to position and the button goes down (pressed) or up in the next frame.
        public static void SimulateMouseButton(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            (pressed ? MouseDownFrame : MouseUpFrame)[button] = Time.frameCount + 1;
        }

        // Stand-in only: one finger touches the screen for the next frame, tapping tapCount times in a row.
        public static void SimulateTouch(int tapCount)
        {
            _touch = new Touch { tapCount = tapCount };
            _touchFrame = Time.frameCount + 1;
        }

        // A new game: no key, button or touch from the last one (its frame numbers come again).
        internal static void Clear()
        {
            KeyDownFrame.Clear();
            MouseDownFrame.Clear();
            MouseUpFrame.Clear();
            _touchFrame = -1;
        }

        private static bool InFrame<T>(Dictionary<T, int> frames, T key)
        {
            int frame;
            return frames.TryGetValue(key, out frame) && frame == Time.frameCount;
        }
    }
}
