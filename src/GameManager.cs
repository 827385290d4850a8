using UnityEngine;

/// <summary>
/// Holds the funds and the level clock that the HUD, the shop and the music read.
/// </summary>
public class GameManager : MonoBehaviour
{
    public float funds;
    public float levelTime;
    public float currentLevelTime;

    public static GameManager Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        currentLevelTime += Time.deltaTime;
    }

    public void AddFunds(float value)
    {
        funds += value;
    }

    public void RemoveFunds(float value)
    {
        funds -= value;
    }

    public string GetFunds()
    {
        return "$" + funds.ToString();
    }

    /// <summary>
    /// The time left as m:ss, never below zero.
    /// </summary>
    public string GetTime()
    {
        int seconds = (int)Mathf.Max(levelTime - currentLevelTime, 0);
        return $"{seconds / 60}:{seconds % 60:00}";
    }
}
