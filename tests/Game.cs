using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh player loop with the example's scenes registered.
/// </summary>
public abstract class Game : IDisposable
{
    protected Game()
    {
        Host.Reset();
        Scenes.Register();
    }

    public void Dispose() => Host.Reset();

    /// <summary>
    /// Loads MainMenu, where the console lives, then OutdoorsScene, and plays its first frame.
    /// </summary>
    protected static void Play()
    {
        SceneManager.LoadScene("MainMenu");
        Host.Step();
        SceneManager.LoadScene("OutdoorsScene");
        Host.Step();
    }
}
