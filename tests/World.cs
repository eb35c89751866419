using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a new game: the game keeps its state in statics, so they are set back to their
/// initial values, PlayerPrefs move to a new folder, and the scene is built by the host's loader.
/// </summary>
public static class World
{
    public static void Reset()
    {
        foreach (var type in typeof(Controller).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (fields.Any(f => f.IsInitOnly))
                continue;
            foreach (var f in fields.Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (type.TypeInitializer is ConstructorInfo initializer)
            {
                // Reflection runs a type initializer only once, so a call to it is emitted instead.
                var rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                var il = rerun.GetILGenerator();
                il.Emit(OpCodes.Call, initializer);
                il.Emit(OpCodes.Ret);
                rerun.Invoke(null, null);
            }
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Engine.sceneLoader = Scenes.Load;
        UnityEngine.Random.InitState(7);
    }

    /// <summary>A new game in the main scene, after its first frame.</summary>
    public static void Start()
    {
        Reset();
        Load();
    }

    /// <summary>Ends the game's process and starts it again over the same data folder.</summary>
    public static void Restart()
    {
        string folder = Application.persistentDataPath;
        Reset();
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Load();
    }

    /// <summary>Loads the main scene.</summary>
    public static void Load()
    {
        Engine.LoadScene("Main");
        Engine.Frame();
    }

    public static string Run(string commands) => Capture(() =>
    {
        foreach (var line in commands.Split('\n'))
            Program.Run(line);
    });

    /// <summary>What the action prints.</summary>
    public static string Capture(Action action)
    {
        var output = new StringWriter();
        var stdout = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return output.ToString();
    }

    public static T Get<T>(string path) => Program.Resolve(path).GetComponent<T>();
}
