// A stand-in for the Unity engine, not the engine itself: time, input, sound, logging, the data
// folder and the quality level, with only the members that the game's scripts and the host call.
namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        // The frame step, already scaled by timeScale.
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    /// <summary>The host sets the mouse for one frame; the frame loop clears the button events.</summary>
    public static class Input
    {
        public static bool mouseDown, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }
    }

    /// <summary>Records that it plays; it makes no sound.</summary>
    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        // Set by the host.
        public static string persistentDataPath = System.IO.Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "unity-game");
    }

    public static class QualitySettings
    {
        private static int s_level;

        public static void SetQualityLevel(int level)
        {
            s_level = level;
        }

        public static int GetQualityLevel()
        {
            return s_level;
        }
    }
}
