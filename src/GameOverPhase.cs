/*
 * Shows the result screen with the winning player's number when the phase starts and hides it
 * again when the phase ends. A Submit press in between calls the controller's PlayAgain to start
 * the next game.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The result screen naming the winning player; the next game may follow.
/// </summary>
public class GameOverPhase : GamePhase
{
    private readonly int _WinningPlayer;

    public GameOverPhase(int winningPlayer)
    {
        _WinningPlayer = winningPlayer;
    }

    public override void OnStartCurrentPhase()
    {
        Controller.ResultScreen.SetActive(true);
        Controller.ResultScreen.GetComponent<TextMeshProUGUI>().text = $"PLAYER {_WinningPlayer} WINS";
    }

    public override void Update()
    {
        // GetButtonDown is true only on the frame of the press, so holding Submit calls PlayAgain
        // once.
        if (Input.GetButtonDown("Submit"))
        {
            Controller.PlayAgain();
        }
    }

    public override void OnEndCurrentPhase()
    {
        Controller.ResultScreen.SetActive(false);
    }
}
