using System;
using Cinemachine;
using UnityEngine;

/// <summary>
/// One phase of a round; GameController runs the current one each frame.
/// </summary>
public abstract class GamePhase
{
    /// <summary>
    /// Seconds left of the round time in a timed phase.
    /// </summary>
    public float TimeLeft { get; private set; }

    protected static GameController Controller => GameController.Instance;

    public abstract void OnStartCurrentPhase();

    public abstract void Update();

    public abstract void OnEndCurrentPhase();

    /// <summary>
    /// Starts the round timer with the round time of the role.
    /// </summary>
    protected void StartTimer(Constants.PlayerRole role)
    {
        Controller.SetRoundTime(role);
        TimeLeft = Controller.RoundTime;
        Controller.IsTimerPaused = false;
        Controller.Timer.GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// Runs the timer down unless it is paused, replaying its tick at each interval reached.
    /// </summary>
    /// <returns>True on the frame the time runs out.</returns>
    protected bool RunTimer()
    {
        if (Controller.IsTimerPaused || TimeLeft <= 0f)
        {
            return false;
        }

        float before = TimeLeft * 1000;
        TimeLeft = Math.Max(0f, TimeLeft - Time.deltaTime);
        foreach (var interval in Controller.TimerIntervals)
        {
            if (interval.IsReached(before, TimeLeft * 1000))
            {
                Controller.Timer.GetComponent<Animator>().Play("TimerTick", 0, 0.0f);
            }
        }

        return TimeLeft <= 0f;
    }

    /// <summary>
    /// Makes one of the level's virtual cameras the live one.
    /// </summary>
    protected static void SetLiveCamera(CinemachineVirtualCamera liveCamera)
    {
        foreach (var camera in new[] { Controller.PlayerVirtualCamera, Controller.SpawnVirtualCamera, Controller.HiderVirtualCamera })
        {
            camera.gameObject.SetActive(camera == liveCamera);
        }
    }
}
