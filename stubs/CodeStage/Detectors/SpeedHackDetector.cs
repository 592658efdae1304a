// Stand-in for CodeStage.AntiCheat's SpeedHackDetector (Anti-Cheat Toolkit): watches the simulated clock for running faster
// than its frames allow. Each frame moves the clock by Engine.FrameStep, so in normal runs it never fires.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        private const float Interval = 1f;
        private const float Threshold = 1.2f;

        private Action onDetected;
        private float lastTime;
        private int lastFrame;

        // Starts one detector object (kept across scenes) that calls back once when the clock runs too fast.
        public static void StartDetection(Action callback)
        {
            var detector = new GameObject("Anti-Cheat Toolkit Detectors").AddComponent<SpeedHackDetector>();
            DontDestroyOnLoad(detector.gameObject);
            detector.onDetected = callback;
            detector.lastTime = Time.unscaledTime;
            detector.lastFrame = Time.frameCount;
        }

        private void Update()
        {
            float elapsed = Time.unscaledTime - lastTime;
            if (elapsed < Interval) return;
            float expected = (Time.frameCount - lastFrame) * Engine.FrameStep;
            lastTime = Time.unscaledTime;
            lastFrame = Time.frameCount;
            if (elapsed <= expected * Threshold) return;
            Debug.LogWarning("SpeedHackDetector: clock ran " + elapsed + "s in " + expected + "s of frames");
            if (onDetected != null) onDetected();
            Destroy(gameObject);
        }
    }
}
