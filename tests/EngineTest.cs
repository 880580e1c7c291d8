using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine stand-in, a temporary persistent data folder, and the
/// data files that the game ships.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string tempFolder;

    protected EngineTest()
    {
        Engine.Reset();
        tempFolder = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(tempFolder);
        Application.persistentDataPath = tempFolder;
        Application.dataPath = tempFolder;
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        Directory.Delete(tempFolder, true);
    }

    /// <summary>A data file that the game ships, as the engine hands it in.</summary>
    protected static TextAsset Shipped(string fileName)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, fileName)));
    }

    /// <summary>What the engine's console shows while the action runs.</summary>
    protected static string Log(Action action)
    {
        TextWriter previous = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(previous);
        }
        return writer.ToString();
    }
}
