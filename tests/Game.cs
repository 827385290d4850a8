using System;
using System.Linq;
using RENSARIO.Combat;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh player loop with the example's scenes registered.
/// </summary>
public abstract class Game : IDisposable
{
    protected Game()
    {
        Restart();
    }

    public void Dispose() => Host.Reset();

    protected static CarPlayer Player => PlayerCarController.Instance.playerCar;

    protected static void Restart()
    {
        Host.Reset();
        Scenes.Register();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    /// <summary>
    /// Loads MainMenu, where the console lives, then OutdoorsScene, and plays its first frame.
    /// </summary>
    protected static void Play()
    {
        Load("MainMenu");
        Load("OutdoorsScene");
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static Button Button(string name) => Host.FindAll<Button>().First(x => x.name == name);

    protected static TextMeshProUGUI Text(string name) => Host.FindAll<TextMeshProUGUI>().First(x => x.name == name);

    protected static void Hit(HealthBase health, float damage, ITargetable from)
    {
        health.DoDamage(new Damage { damage = damage, fromTarget = from });
    }

    /// <summary>
    /// Puts a car at a place, facing forward and at rest.
    /// </summary>
    protected static void Place(CarBase car, Vector3 position)
    {
        car.transform.position = position;
        car.transform.rotation = Quaternion.identity;
        car.GetRigidbody().velocity = car.GetRigidbody().angularVelocity = Vector3.zero;
    }
}
