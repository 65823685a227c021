// Stand-in for Unity's runtime services (time, input, log, application, PlayerPrefs, coroutine yields,
// scene loads): a plain replacement with the members the scripts call. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.deltaTime; } }
    }

    public struct Touch
    {
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        public static int touchCount { get { return Engine.touches.Length; } }
        public static Touch GetTouch(int index) { return new Touch { deltaPosition = Engine.touches[index] }; }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Write("Error: " + message); }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Engine.persistentDataPath; } }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(int index) { Engine.LoadScene(index.ToString()); }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { Engine.LoadScene(name); }

        public static void Quit() { Engine.Quit(); }
    }

    // Kept in a file in persistentDataPath, so a later start reads them.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        static int readAt = -1;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null || readAt != Engine.generation)
                {
                    prefs = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                    readAt = Engine.generation;
                }
                return prefs;
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value) { Prefs[key] = value; }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs)); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex.ToString()); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex.ToString());
            // isDone stays false on this returned operation, because nothing keeps a reference to
            // it to set it later. In Unity it turns true once the load finishes.
            return new AsyncOperation();
        }
    }
}
