using UnityEngine;

/// <summary>
/// The ready screen for the seeker, with the camera on the hiding spot.
/// </summary>
public class IntermissionPhase : GamePhase
{
    public override void OnStartCurrentPhase()
    {
        SetLiveCamera(Controller.HiderVirtualCamera);
        Controller.ReadyScreen.SetActive(true);
    }

    public override void Update()
    {
        if (Input.GetButtonDown("Submit"))
        {
            Controller.ChangeGamePhase(new SeekingPhase());
        }
    }

    public override void OnEndCurrentPhase()
    {
        Controller.ReadyScreen.SetActive(false);
    }
}
