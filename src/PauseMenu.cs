using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Whether the pause button works; GameController blocks it while the hider is hidden.
    /// </summary>
    public static bool CanPause { get; set; } = true;

    // Update is called once per frame
    void Update()
    {
        if (CanPause && Input.GetButtonDown("Pause"))
        {
            var newState = GameManager.Instance.GameState == Constants.GameState.Running ? Constants.GameState.Paused : Constants.GameState.Running;
            GameManager.Instance.SetGameState(newState);
        }
    }
}
