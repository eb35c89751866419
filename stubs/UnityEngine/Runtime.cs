// Stand-in for Unity's runtime services: time, randomness, logging, the application, PlayerPrefs
// (a working replacement kept in a file under Application.persistentDataPath), resources (blank
// placeholders), input, the device's vibration and the social platform that a plug-in activates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts 0.02 s here, while Unity measures deltaTime from the time each frame
        /// really took.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float time => (float)Engine.time;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>An int from min to max - 1; min when max is not above it.</summary>
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);

        public static float value => (float)rng.NextDouble();
    }

    public static class Mathf
    {
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);

        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogException(Exception e)
        {
            Engine.errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static string version => "1.0.0";

        /// <summary>
        /// The platform is always Android here, whatever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static string bundleIdentifier => "com.example.game";

        /// <summary>Set by the environment variable PERSISTENT_DATA_PATH.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "player-host");

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>Stops the host's loop.</summary>
        public static void Quit()
        {
            // Quit does not save PlayerPrefs here, so values set since the last Save are lost,
            // while Unity writes them to disk when the application quits.
            Debug.Log("Quit");
            Engine.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        public static void SetInt(string key, int value) => Prefs[key] = "i:" + value;

        public static void SetFloat(string key, float value) => Prefs[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);

        public static void SetString(string key, string value) => Prefs[key] = "s:" + value;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v) : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f:") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;

        static string Get(string key, string type) => Prefs.TryGetValue(key, out var v) && v.StartsWith(type) ? v.Substring(2) : null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key) => Prefs.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
    }

    /// <summary>Every resource is a blank placeholder of the asked type, named after its path.</summary>
    public static class Resources
    {
        public static Object Load(string path) => Load(path, typeof(GameObject));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject))
                return new GameObject(path, false);
            var asset = (Object)Activator.CreateInstance(systemTypeInstance);
            asset.name = path;
            return asset;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Vibrate");
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored: adding a component adds nothing else with it, while Unity
        /// adds the required component too.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    /// <summary>Goes to Social.Active, which a plug-in sets.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ReportScore(long score, string board, Action<bool> callback);

        void ShowAchievementsUI();

        void ShowLeaderboardUI();
    }
}
