using UnityEngine;

public class HiderController : MonoBehaviour
{
    /// <summary>
    /// The legend this controller last showed; the phase starts with none.
    /// </summary>
    private Constants.CharacterLegendType _LegendType = Constants.CharacterLegendType.None;

    // Update is called once per frame
    void Update()
    {
        var gameController = GameController.Instance;
        if (!(gameController.CurrentGamePhase is HidingPhase) || GameManager.Instance.GameState == Constants.GameState.Paused)
        {
            return;
        }

        if (gameController.HidingObject == null)
        {
            // The Hide legend shows while a hiding spot is within reach; the input state switches it through GameController.
            var spot = HidableController.FindNearest(transform.position, HidableController.Reach);
            var legendType = spot != null ? Constants.CharacterLegendType.Hide : Constants.CharacterLegendType.None;
            if (legendType != _LegendType)
            {
                _LegendType = legendType;
                gameController.SetCharacterLegend(InputManager.Instance.InputState, legendType, Constants.PlayerRole.Hider);
            }

            if (spot != null && Input.GetButtonDown("Interact"))
            {
                gameController.SetHideLocation(spot);
            }
        }
        else if (Input.GetButtonDown("Interact"))
        {
            gameController.UnsetHideLocation();
        }
        else if (Input.GetButtonDown("Submit"))
        {
            gameController.ConfirmHideLocation();
        }
    }
}
