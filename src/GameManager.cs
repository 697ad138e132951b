using System;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager _Instance;

    /// <summary>
    /// The game manager of the scene, looked up again once the one found is destroyed.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<GameManager>();
            }

            return _Instance;
        }
    }

    [Header("Round times in seconds")]
    public float EasyHiderTime = 90f;
    public float EasySeekerTime = 120f;
    public float MediumHiderTime = 60f;
    public float MediumSeekerTime = 90f;
    public float HardHiderTime = 30f;
    public float HardSeekerTime = 60f;

    public Constants.GameState GameState { get; private set; } = Constants.GameState.Running;

    public event EventHandler<GameStateChangedEventArgs> GameStateChanged;

    public class GameStateChangedEventArgs : EventArgs
    {
        public Constants.GameState NewState { get; set; }
    }

    /// <summary>
    /// Changes the game's state; while paused, game time stands still.
    /// </summary>
    public void SetGameState(Constants.GameState newState)
    {
        if (newState == GameState)
        {
            return;
        }

        GameState = newState;
        Time.timeScale = newState == Constants.GameState.Paused ? 0f : 1f;
        GameStateChanged?.Invoke(this, new GameStateChangedEventArgs { NewState = newState });
    }
}
