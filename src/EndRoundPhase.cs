/*
 * Shows which role won a round; for example, a Hider win in round 2 reads "ROUND 2: HIDER WINS".
 * Submit starts the next round's BeginPhase, and the screen is hidden again when this phase ends.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The round result screen; the next round follows.
/// </summary>
public class EndRoundPhase : GamePhase
{
    private readonly Constants.PlayerRole _Winner;
    private readonly int _Round;

    public EndRoundPhase(Constants.PlayerRole winner, int round)
    {
        _Winner = winner;
        _Round = round;
    }

    public override void OnStartCurrentPhase()
    {
        Controller.RoundResultScreen.SetActive(true);
        Controller.RoundResultScreen.GetComponent<TextMeshProUGUI>().text = $"ROUND {_Round}: {_Winner.ToString().ToUpper()} WINS";
    }

    public override void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            Controller.ChangeGamePhase(new BeginPhase());
        }
    }

    public override void OnEndCurrentPhase()
    {
        Controller.RoundResultScreen.SetActive(false);
    }
}
