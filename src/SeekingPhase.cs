/// <summary>
/// The seeker searches the hiding spots before the time runs out.
/// </summary>
public class SeekingPhase : GamePhase
{
    /// <summary>
    /// Whether the seeker may still ask for the hint in this phase.
    /// </summary>
    public bool CanGetHint { get; set; } = true;

    public override void OnStartCurrentPhase()
    {
        PauseMenu.CanPause = true;
        StartTimer(Constants.PlayerRole.Seeker);
        Controller.SeekerPlayerObject.GetComponent<BasicMovement>().CanMove = true;
        Controller.PlayerVirtualCamera.Follow = Controller.SeekerPlayerObject.transform;
        SetLiveCamera(Controller.PlayerVirtualCamera);
        Controller.SetCharacterLegend(InputManager.Instance.InputState, Constants.CharacterLegendType.None, Constants.PlayerRole.Seeker);

        Controller.HintUI.SetActive(true);
        Utilities.FindChild(Controller.HintUI, "HintPanel").SetActive(true);
        Utilities.FindChild(Controller.HintUI, "HintDisplay").SetActive(false);
        Controller.SetHintLegend(InputManager.Instance.InputState);
    }

    public override void Update()
    {
        if (RunTimer())
        {
            Controller.EndCurrentRound(Constants.PlayerRole.Hider);
        }
    }

    public override void OnEndCurrentPhase()
    {
        // EndCurrentRound may have swapped the roles already, so both players are stopped.
        Controller.HintUI.SetActive(false);
        foreach (var player in new[] { Controller.PlayerOneObject, Controller.PlayerTwoObject })
        {
            player.GetComponent<BasicMovement>().CanMove = false;
            Utilities.FindChild(player, "PCLegend").SetActive(false);
            Utilities.FindChild(player, "ControllerLegend").SetActive(false);
        }
    }
}
