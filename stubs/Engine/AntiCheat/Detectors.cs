// Stand-in for the CodeStage Anti-Cheat Toolkit's detectors (namespace
// CodeStage.AntiCheat.Detectors): detection starts and never reports a cheat.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        public static void StartDetection(Action detectionCallback)
        {
        }
    }

    public static class SpeedHackDetector
    {
        public static void StartDetection(Action detectionCallback)
        {
        }
    }
}
