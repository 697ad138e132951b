using UnityEngine;

/// <summary>
/// The hider looks for a hiding spot before the time runs out.
/// </summary>
public class HidingPhase : GamePhase
{
    public override void OnStartCurrentPhase()
    {
        StartTimer(Constants.PlayerRole.Hider);
        Controller.HiderPlayerObject.GetComponent<BasicMovement>().CanMove = true;
        Controller.PlayerVirtualCamera.Follow = Controller.HiderPlayerObject.transform;
        SetLiveCamera(Controller.PlayerVirtualCamera);
        Controller.SetCharacterLegend(InputManager.Instance.InputState, Constants.CharacterLegendType.None, Constants.PlayerRole.Hider);
    }

    public override void Update()
    {
        if (RunTimer())
        {
            // Time is up: the spot the hider is in, else the nearest one, is confirmed.
            GameObject spot = Controller.HidingObject;
            if (spot == null)
            {
                spot = HidableController.FindNearest(Controller.HiderPlayerObject.transform.position, float.MaxValue);
            }

            Controller.ConfirmHideLocation(spot);
        }
    }

    public override void OnEndCurrentPhase()
    {
    }
}
