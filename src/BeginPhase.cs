/*
 * Shows the round's hider on the ready screen. The timer is paused and its animation frozen, the
 * hider is shown idle and cannot move, the seeker is hidden, and the spawn camera is live. Submit
 * moves on to HidingPhase.
 */
using UnityEngine;

/// <summary>
/// The ready screen for the round's hider.
/// </summary>
public class BeginPhase : GamePhase
{
    public override void OnStartCurrentPhase()
    {
        PauseMenu.CanPause = true;
        Controller.IsTimerPaused = true;
        Controller.Timer.GetComponent<Animator>().enabled = false;
        Controller.RoleText.text = "HIDER";
        Controller.HiderPlayerObject.SetActive(true);
        Controller.HiderPlayerObject.GetComponent<BasicMovement>().CanMove = false;
        Controller.HiderPlayerObject.GetComponent<Animator>().Play("Idle", -1, 0);
        Controller.SeekerPlayerObject.SetActive(false);
        SetLiveCamera(Controller.SpawnVirtualCamera);
        Controller.ReadyScreen.SetActive(true);
    }

    public override void Update()
    {
        // GetButtonDown is true only in the frame of the press, so holding Submit moves on only
        // once.
        if (Input.GetButtonDown("Submit"))
        {
            Controller.ChangeGamePhase(new HidingPhase());
        }
    }

    public override void OnEndCurrentPhase()
    {
        Controller.ReadyScreen.SetActive(false);
    }
}
