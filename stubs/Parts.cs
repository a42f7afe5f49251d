// Stands in for Unity's time, input, sound, animation, particles, cursor and application parts: they only record.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { A, D, Space, Escape, Tab, Mouse0, Mouse1 }

    public static class Input
    {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);

        public static bool GetMouseButton(int button) => keys.Contains(KeyCode.Mouse0 + button);
    }

    public static class Application
    {
        public static bool quit;

        /// <summary>
        /// Only sets the flag Example's Play reads, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit()
        {
            quit = true;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying, loop;

        /// <summary>
        /// isPlaying stays true until Stop even without loop, unlike Unity, where it turns false
        /// when a non-looping clip ends.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Animator : Component
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public float startLifetime;
        public Color startColor;
        public ShapeModule shape = new ShapeModule();

        public class ShapeModule
        {
            public Vector3 rotation;
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public enum CursorMode { Auto }

    public static class Cursor
    {
        public static Texture2D texture;
        public static Vector2 hotspot;

        public static void SetCursor(Texture2D cursorTexture, Vector2 cursorHotspot, CursorMode mode)
        {
            texture = cursorTexture;
            hotspot = cursorHotspot;
        }
    }

    public static class Debug
    {
    }

    public class HideInInspector : System.Attribute
    {
    }

    public struct LayerMask
    {
        public int value;
    }
}
