/*
 * Acts only during an unpaused seeking phase. Each frame it looks for a hiding spot within reach
 * of the seeker. An Interact press on that spot asks the controller whether the hider is there; on
 * a match it reveals the hider and ends the round as a seeker win. Otherwise a Hint press shows
 * the hint if the phase still allows it.
 */
using UnityEngine;

public class SeekerController : MonoBehaviour
{
    /// <summary>
    /// The legend this controller last showed; the phase starts with none.
    /// </summary>
    private Constants.CharacterLegendType _LegendType = Constants.CharacterLegendType.None;

    // Update is called once per frame
    void Update()
    {
        var gameController = GameController.Instance;
        if (!(gameController.CurrentGamePhase is SeekingPhase seekingPhase) || GameManager.Instance.GameState == Constants.GameState.Paused)
        {
            return;
        }

        var spot = HidableController.FindNearest(transform.position, HidableController.Reach);
        var legendType = spot != null ? Constants.CharacterLegendType.Hide : Constants.CharacterLegendType.None;
        // Comparing with the last legend shown means SetCharacterLegend runs only on frames where
        // a spot comes into or leaves reach.
        if (legendType != _LegendType)
        {
            _LegendType = legendType;
            gameController.SetCharacterLegend(InputManager.Instance.InputState, legendType, Constants.PlayerRole.Seeker);
        }

        if (spot != null && Input.GetButtonDown("Interact"))
        {
            // A wrong spot lets the search go on.
            if (gameController.TryUncoverHider(spot))
            {
                gameController.RevealHider();
                gameController.EndCurrentRound(Constants.PlayerRole.Seeker);
            }
        }
        else if (seekingPhase.CanGetHint && Input.GetButtonDown("Hint"))
        {
            // Cleared before the hint shows, so later Hint presses in this phase do nothing unless
            // the flag is set again.
            seekingPhase.CanGetHint = false;
            gameController.DisplayHint();
        }
    }
}
