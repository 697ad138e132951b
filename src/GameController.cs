using Cinemachine;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.U2D;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Level's game controller manager instance.
    /// <note type="caution">This should only ever be used by the GameController class, do not access anywhere else</note>
    /// </summary>
    private static GameController _Instance;

    /// <summary>
    /// Level's game controller manager instance.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a controller destroyed with its
            // scene is looked up again. If there is no GameController in the scene, this returns
            // null.
            if (_Instance == null)
            {
                // Find the game controller in the level if not yet initialized.
                _Instance = FindObjectOfType<GameController>();
            }

            return _Instance;
        }
    }

    /// <summary>
    /// Sets the initial role of the player with object name of PlayerOne.
    /// </summary>
    public static Constants.PlayerRole PlayerOneRole { get; set; }

    /// <summary>
    /// Sets the initial role of the player with object name of PlayerTwo.
    /// </summary>
    public static Constants.PlayerRole PlayerTwoRole { get; set; }

    /// <summary>
    /// The level will display these sprites as playable characters.
    /// </summary>
    public static Sprite PlayerOneSprite { get; set; }
    public static Sprite PlayerTwoSprite { get; set; }

    /// <summary>
    /// Number of rounds in a game. Rounds will switch player roles.
    /// </summary>
    public static int NumberOfRounds { get; set; }

    /// <summary>
    /// Modifies the hidden character's time in seconds for each round.
    /// </summary>
    public static Constants.Difficulties Difficulty { get; set; }

    /// <summary>
    /// The player who is currently the hider.
    /// The number is external to the game object. So "PlayerOne" is Player 1, but it doesn't mean that Player One will always be the hider.
    /// </summary>
    public GameObject HiderPlayerObject { get; private set; }

    /// <summary>
    /// The player who is currently the seeker.
    /// The number is external to the game object. So "PlayerTwo" is Player 2, but it doesn't mean that Player Two will always be the seeker.
    /// </summary>
    public GameObject SeekerPlayerObject { get; private set; }

    /// <summary>
    /// Pauses the game timer.
    /// </summary>
    public bool IsTimerPaused { get; set; }

    /// <summary>
    /// Manages the main logic for current phases.
    /// </summary>
    public GamePhase CurrentGamePhase { get; private set; }

    /// <summary>
    /// The object for hinding.
    /// </summary>
    public GameObject HidingObject { get; private set; }

    /// <summary>
    /// Total round time in seconds for the hider.
    /// </summary>
    public float RoundTime { get; private set; }

    /// <summary>
    /// What round we are on.
    /// </summary>
    public int CurrentRound { get; private set; } = 1;

    [Header("Other Reference Objects")]
    public GameObject PlayerOneObject;
    public GameObject PlayerTwoObject;
    public TextMeshProUGUI RoleText;
    public GameObject Timer;
    public GameObject GameObjects;
    public GameObject ReadyScreen;
    public GameObject ResultScreen;
    public GameObject RoundResultScreen;
    public GameObject HintUI;
    public List<TimerInterval> TimerIntervals { get; private set; } = new List<TimerInterval>();

    [Header("In-game Rendering Objects")]
    public CinemachineVirtualCamera PlayerVirtualCamera;
    public CinemachineVirtualCamera SpawnVirtualCamera;
    public CinemachineVirtualCamera HiderVirtualCamera;
    public int OptionalHidingSpotCount;

    /// <summary>
    /// Prev character legend display object.
    /// </summary>
    private Constants.CharacterLegendType _LastLegendType = Constants.CharacterLegendType.None;

    /// <summary>
    /// Internal value to determine who won.
    /// </summary>
    private int _PlayerOneScore;

    /// <summary>
    /// Internal value to determine who won.
    /// </summary>
    private int _PlayerTwoScore;

    /// <summary>
    /// A registry of all of the hidable tiles on the level's hiding tilemap 'hidablesTilemap'.
    /// <note type="caution">This will be populated by the ParseTilemap() method. Do not populate this anywhere else.</note>
    /// </summary>
    private List<Tuple<Vector3, HidableMetadata>> _HidableTiles;

    // Start is called before the first frame update
    void Start()
    {
        _PlayerOneScore = 0;
        _PlayerTwoScore = 0;

        // ParseTilemap must run first because GenerateHidingSpots reads _HidableTiles, which
        // ParseTilemap fills.
        ParseTilemap();
        GenerateHidingSpots();

        // Player two's sprite is applied only when player one's sprite is also set. The animator
        // controller is picked from whether the sprite name contains "One".
        if (PlayerOneSprite != null)
        {
            PlayerOneObject.GetComponent<SpriteRenderer>().sprite = PlayerOneSprite;
            PlayerOneObject.GetComponent<Animator>().runtimeAnimatorController = (PlayerOneSprite.name.Contains("One")) ? Resources.Load("CharacterOneController") as RuntimeAnimatorController : Resources.Load("CharacterTwoController") as RuntimeAnimatorController;

            if (PlayerTwoSprite != null)
            {
                PlayerTwoObject.GetComponent<SpriteRenderer>().sprite = PlayerTwoSprite;
                PlayerTwoObject.GetComponent<Animator>().runtimeAnimatorController = (PlayerTwoSprite.name.Contains("One")) ? Resources.Load("CharacterOneController") as RuntimeAnimatorController : Resources.Load("CharacterTwoController") as RuntimeAnimatorController;
            }
        }

        // Any role other than Hider for player one makes player two the hider.
        if (PlayerOneRole == Constants.PlayerRole.Hider)
        {
            HiderPlayerObject = PlayerOneObject;
            HiderPlayerObject.GetComponent<SpriteRenderer>().sprite = PlayerOneSprite;

            SeekerPlayerObject = PlayerTwoObject;
            SeekerPlayerObject.GetComponent<SpriteRenderer>().sprite = PlayerTwoSprite;
        }
        else
        {
            HiderPlayerObject = PlayerTwoObject;
            HiderPlayerObject.GetComponent<SpriteRenderer>().sprite = PlayerTwoSprite;

            SeekerPlayerObject = PlayerOneObject;
            SeekerPlayerObject.GetComponent<SpriteRenderer>().sprite = PlayerOneSprite;
        }

        // Set up hider and seekers.
        HiderPlayerObject.AddComponent<HiderController>();
        SeekerPlayerObject.AddComponent<SeekerController>();

        // Camera tracks to hider's unit after activating camera.
        HiderVirtualCamera.Follow = HiderPlayerObject.transform;
        SpawnVirtualCamera.gameObject.SetActive(true);

        ChangeGamePhase(new BeginPhase());
    }

    private void Awake()
    {
        // Registry of possible round times.
        TimerIntervals.Add(new TimerIntervalValue(60000));
        TimerIntervals.Add(new TimerIntervalValue(30000));
        TimerIntervals.Add(new TimerIntervalValue(15000));
        TimerIntervals.Add(new TimerIntervalRange(0, 10000, false));

        HiderVirtualCamera.m_Lens.OrthographicSize = 0.8f;
        // A zero dead zone makes the framing transposer recentre on its target on every movement,
        // with no slack.
        PlayerVirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_DeadZoneWidth = 0.0f;
        PlayerVirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_DeadZoneHeight = 0.0f;

        // Dynamically update character legend on controller connect/disconnect.
        InputManager.Instance.InputStateChanged += OnInputStateChanged;
    }

    /// <summary>
    /// Sets the character legend display if it needs to be changed.
    /// </summary>
    private void OnInputStateChanged(object sender, InputManager.InputStateChangedEventArgs e)
    {
        // Only exact HidingPhase and SeekingPhase types redraw legends. Other phases ignore input
        // changes. _LastLegendType lets the redraw show the same hide or unhide prompt as before.
        if (CurrentGamePhase.GetType() == typeof(HidingPhase))
        {
            // Update hider character legend to display for controller or PC.
            SetCharacterLegend(e.NewState, _LastLegendType, Constants.PlayerRole.Hider);
        }
        else if (CurrentGamePhase.GetType() == typeof(SeekingPhase))
        {
            // Update seeker character legend and hint panel legend to display for controller or PC.
            SetCharacterLegend(e.NewState, _LastLegendType, Constants.PlayerRole.Seeker);
            SetHintLegend(e.NewState);
        }
    }

    // Update is called once per frame
    void Update()
    {
        CurrentGamePhase.Update();
    }

    /// <summary>
    /// Transition the gamephase with the conditions that were met.
    /// </summary>
    /// <param name="newPhase">Game phase to transition to.</param>
    public void ChangeGamePhase(GamePhase newPhase)
    {
        // The first call from Start has no previous phase to end.
        if (CurrentGamePhase != null)
        {
            CurrentGamePhase.OnEndCurrentPhase();
        }

        // The new phase starts before CurrentGamePhase is assigned. During OnStartCurrentPhase,
        // CurrentGamePhase still refers to the previous phase, or to null on the first call.
        newPhase.OnStartCurrentPhase();
        CurrentGamePhase = newPhase;
    }

    /// <summary>
    /// Set the character's legend in the UI.
    /// </summary>
    /// <param name="inputType">Whether the user is using a controller or their keyboard and mouse to input.</param>
    public void SetCharacterLegend(Constants.InputState inputType, Constants.CharacterLegendType legendType, Constants.PlayerRole player)
    {
        // Set last legend type here to refer later on.
        _LastLegendType = legendType;

        // Both players' legends for the unused input type are turned off first. Only the given
        // role's legend for the active type is then shown. A legend type of None shows the
        // container with both prompts hidden.
        if (inputType == Constants.InputState.Controller)
        {
            Utilities.FindChild(HiderPlayerObject, "PCLegend").SetActive(false);
            Utilities.FindChild(SeekerPlayerObject, "PCLegend").SetActive(false);

            if (player == Constants.PlayerRole.Hider)
            {
                Utilities.FindChild(SeekerPlayerObject, "ControllerLegend").SetActive(false);
                Utilities.FindChild(HiderPlayerObject, "ControllerLegend").SetActive(true);
                var legend = Utilities.FindChild(HiderPlayerObject, "ControllerLegend");

                if (legendType == Constants.CharacterLegendType.Hide)
                {
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                    Utilities.FindChild(legend, "HideLegend").SetActive(true);
                }
                else if (legendType == Constants.CharacterLegendType.Unhide)
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(true);
                }
                else
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                }
            }
            else
            {
                Utilities.FindChild(HiderPlayerObject, "ControllerLegend").SetActive(false);
                Utilities.FindChild(SeekerPlayerObject, "ControllerLegend").SetActive(true);
                var legend = Utilities.FindChild(SeekerPlayerObject, "ControllerLegend");

                if (legendType == Constants.CharacterLegendType.Hide)
                {
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                    Utilities.FindChild(legend, "HideLegend").SetActive(true);
                }
                else if (legendType == Constants.CharacterLegendType.Unhide)
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(true);
                }
                else
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                }
            }
        }
        else
        {
            Utilities.FindChild(HiderPlayerObject, "ControllerLegend").SetActive(false);
            Utilities.FindChild(SeekerPlayerObject, "ControllerLegend").SetActive(false);

            if (player == Constants.PlayerRole.Hider)
            {
                Utilities.FindChild(SeekerPlayerObject, "PCLegend").SetActive(false);
                Utilities.FindChild(HiderPlayerObject, "PCLegend").SetActive(true);
                var legend = Utilities.FindChild(HiderPlayerObject, "PCLegend");

                if (legendType == Constants.CharacterLegendType.Hide)
                {
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                    Utilities.FindChild(legend, "HideLegend").SetActive(true);
                }
                else if (legendType == Constants.CharacterLegendType.Unhide)
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(true);
                }
                else
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                }
            }
            else
            {
                Utilities.FindChild(HiderPlayerObject, "PCLegend").SetActive(false);
                Utilities.FindChild(SeekerPlayerObject, "PCLegend").SetActive(true);
                var legend = Utilities.FindChild(SeekerPlayerObject, "PCLegend");

                if (legendType == Constants.CharacterLegendType.Hide)
                {
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                    Utilities.FindChild(legend, "HideLegend").SetActive(true);
                }
                else if (legendType == Constants.CharacterLegendType.Unhide)
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(true);
                }
                else
                {
                    Utilities.FindChild(legend, "HideLegend").SetActive(false);
                    Utilities.FindChild(legend, "UnhideLegend").SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Set the hint panel's legend in the UI.
    /// </summary>
    /// <param name="inputType">Whether the user is using a controller or their keyboard and mouse to input.</param>
    public void SetHintLegend(Constants.InputState inputType)
    {
        if (inputType == Constants.InputState.Controller)
        {
            Utilities.FindChild(Utilities.FindChild(HintUI, "HintPanel"), "PCLegend").SetActive(false);
            Utilities.FindChild(Utilities.FindChild(HintUI, "HintPanel"), "ControllerLegend").SetActive(true);
        }
        else
        {
            Utilities.FindChild(Utilities.FindChild(HintUI, "HintPanel"), "ControllerLegend").SetActive(false);
            Utilities.FindChild(Utilities.FindChild(HintUI, "HintPanel"), "PCLegend").SetActive(true);
        }
    }

    /// <summary>
    /// Hides the unit in the appropriate location and hides the playable character as well.
    /// </summary>
    public void SetHideLocation(GameObject hidingObject)
    {
        // Pausing is blocked while the hider is inside a hiding spot and allowed again by
        // UnsetHideLocation.
        PauseMenu.CanPause = false;

        HiderPlayerObject.GetComponent<BasicMovement>().CanMove = false;
        HidingObject = hidingObject;
        HidingObject.GetComponent<HidableController>().Hide();
        SetCharacterLegend(InputManager.Instance.InputState, Constants.CharacterLegendType.Unhide, Constants.PlayerRole.Hider);

        HiderPlayerObject.GetComponent<Animator>().Play("Fade");
    }

    /// <summary>
    /// Unhides the unit and shows the playable character as well.
    /// </summary>
    public void UnsetHideLocation()
    {
        PauseMenu.CanPause = true;
        HiderPlayerObject.GetComponent<Animator>().Play("Idle");
        SetCharacterLegend(InputManager.Instance.InputState, Constants.CharacterLegendType.Hide, Constants.PlayerRole.Hider);
        HiderPlayerObject.GetComponent<BasicMovement>().CanMove = true;
        // Requires a current HidingObject. It is cleared only after Unhide has used it.
        HidingObject.GetComponent<HidableController>().Unhide();
        HidingObject = null;
    }

    /// <summary>
    /// Confirms the hiding spot for which the hider is in.
    /// </summary>
    public async void ConfirmHideLocation(GameObject obj = null)
    {
        IsTimerPaused = true;
        Timer.GetComponent<Animator>().enabled = false;

        // A null argument keeps the HidingObject set earlier by SetHideLocation. One of the two
        // must be non-null, or GetComponent below throws.
        if (obj != null)
        {
            HidingObject = obj;
        }

        HiderPlayerObject.GetComponent<Animator>().Play("Idle");
        SetCharacterLegend(InputManager.Instance.InputState, Constants.CharacterLegendType.None, Constants.PlayerRole.Hider);
        HiderPlayerObject.SetActive(false);
        HidableController controller = HidingObject.GetComponent<HidableController>();
        await controller.Confirm();

        // Sets TimerTick back to its first frame and leaves the animator disabled, so the timer
        // shows a reset, unmoving state during the intermission.
        Timer.GetComponent<Animator>().enabled = true;
        Timer.GetComponent<Animator>().Play("TimerTick", 0, 0.0f);
        Timer.GetComponent<Animator>().enabled = false;


        SeekerPlayerObject.SetActive(true);
        SeekerPlayerObject.GetComponent<BasicMovement>().CanMove = false;
        RoleText.text = "SEEKER";
        // The z of -10 keeps the hider camera in front of the 2D scene while it is centred on the
        // hiding object.
        HiderVirtualCamera.transform.position = new Vector3(HidingObject.transform.position.x, HidingObject.transform.position.y, -10f);
        PlayerVirtualCamera.Follow = null;
        ChangeGamePhase(new IntermissionPhase());
    }

    /// <summary>
    /// Determines if the seeker pressed at the correct hiding spot to uncover the hider.
    /// </summary>
    /// <param name="collisionObject">Object in which the seeker potentially tagged collided with.</param>
    /// <returns>
    ///     True if the player uncovered the hider.
    ///     False if the player tried a location that was not the character's current hiding spot.
    /// </returns>
    public bool TryUncoverHider(GameObject collisionObject)
    {
        // This is a reference comparison with HidingObject. While HidingObject is null, for
        // example after a round ends, a null argument also returns true.
        if (collisionObject == HidingObject)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reveals the hider to the player.
    /// </summary>
    public void RevealHider()
    {
        // This throws if called outside SeekingPhase, because the cast is unchecked.
        SeekingPhase seekingPhase = (SeekingPhase)CurrentGamePhase;
        seekingPhase.CanGetHint = false;
        HintUI.SetActive(false);

        // Disable movement for both players
        HiderPlayerObject.GetComponent<BasicMovement>().CanMove = false;
        SeekerPlayerObject.GetComponent<BasicMovement>().CanMove = false;
        IsTimerPaused = true;
        Timer.GetComponent<Animator>().enabled = false;

        // Show hider
        HiderPlayerObject.SetActive(true);
        HiderPlayerObject.GetComponent<Animator>().Play("Reveal", -1, 0.0f);

        if (AudioManager.Instance != null && AudioManager.Instance.HiderRevealAudio != null)
        {
            AudioManager.Instance.PlaySFX(AudioManager.Instance.HiderRevealAudio, false);
        }

        // Camera options and animation.
        HiderVirtualCamera.Follow = null;
        HiderVirtualCamera.transform.position = HiderPlayerObject.transform.position;
        HiderVirtualCamera.Follow = HiderPlayerObject.transform;
        Utilities.BlendTo(PlayerVirtualCamera, HiderVirtualCamera);
    }

    /// <summary>
    /// Set the round time.
    /// </summary>
    /// <param name="role">Player role for which round time will be calculated by.</param>
    public void SetRoundTime(Constants.PlayerRole role)
    {
        // Any difficulty other than Easy or Medium uses the Hard times.
        if (Difficulty == Constants.Difficulties.Easy)
        {
            if (role == Constants.PlayerRole.Hider)
            {
                RoundTime = GameManager.Instance.EasyHiderTime;
            }
            else
            {
                RoundTime = GameManager.Instance.EasySeekerTime;
            }
        }
        else if (Difficulty == Constants.Difficulties.Medium)
        {
            if (role == Constants.PlayerRole.Hider)
            {
                RoundTime = GameManager.Instance.MediumHiderTime;
            }
            else
            {
                RoundTime = GameManager.Instance.MediumSeekerTime;
            }
        }
        else
        {
            if (role == Constants.PlayerRole.Hider)
            {
                RoundTime = GameManager.Instance.HardHiderTime;
            }
            else
            {
                RoundTime = GameManager.Instance.HardSeekerTime;
            }
        }
    }

    /// <summary>
    /// Specfically for toggling onto the EndRound scene.
    /// </summary>
    public void EndCurrentRound(Constants.PlayerRole winnerOfRound)
    {
        // Cleared first so no hiding spot from the finished round can match a later
        // TryUncoverHider call.
        HidingObject = null;

        if (winnerOfRound == Constants.PlayerRole.Hider)
        {
            // Points go to a player by reading PlayerOneRole before the swap below. If the roles
            // were swapped first, the point would go to the wrong player.
            if (PlayerOneRole == Constants.PlayerRole.Hider) { _PlayerOneScore++; }
            else { _PlayerTwoScore++; }
        }
        else
        {
            if (PlayerOneRole == Constants.PlayerRole.Seeker) { _PlayerOneScore++; }
            else { _PlayerTwoScore++; }
        }

        // Roles swap only while rounds remain. On the last round the roles are left as they are
        // and the game-over phase is chosen instead.
        if (CurrentRound < NumberOfRounds)
        {
            // The phase is built before CurrentRound is incremented, so it carries the number of
            // the round that just ended.
            EndRoundPhase endPhase = new EndRoundPhase(winnerOfRound, CurrentRound);

            CurrentRound++;

            // Switch hiders back and forth.
            if (PlayerOneRole == Constants.PlayerRole.Hider)
            {
                // Unity's Destroy takes effect at the end of the frame, while AddComponent is
                // immediate. For the rest of this frame each object briefly carries both the old
                // and the new controller.
                Destroy(PlayerOneObject.GetComponent<HiderController>());
                Destroy(PlayerTwoObject.GetComponent<SeekerController>());

                PlayerOneObject.AddComponent<SeekerController>();
                PlayerTwoObject.AddComponent<HiderController>();

                PlayerOneRole = Constants.PlayerRole.Seeker;
                PlayerTwoRole = Constants.PlayerRole.Hider;

                HiderPlayerObject = PlayerTwoObject;
                SeekerPlayerObject = PlayerOneObject;
            }
            else
            {
                Destroy(PlayerOneObject.GetComponent<SeekerController>());
                Destroy(PlayerTwoObject.GetComponent<HiderController>());

                PlayerOneObject.AddComponent<HiderController>();
                PlayerTwoObject.AddComponent<SeekerController>();

                PlayerOneRole = Constants.PlayerRole.Hider;
                PlayerTwoRole = Constants.PlayerRole.Seeker;

                HiderPlayerObject = PlayerOneObject;
                SeekerPlayerObject = PlayerTwoObject;
            }

            ChangeGamePhase(endPhase);
        }
        else
        {
            GameOverPhase gameOverPhase;

            // Player 1 wins only with a strictly higher score. Equal scores pass 2 to
            // GameOverPhase.
            if(_PlayerOneScore > _PlayerTwoScore)
            {
                gameOverPhase = new GameOverPhase(1);
            }
            else
            {
                gameOverPhase = new GameOverPhase(2);
            }

            ChangeGamePhase(gameOverPhase);
        }
    }

    /// <summary>
    /// Specfically for toggling onto the Gameplay scene.
    /// </summary>
    public void PlayAgain()
    {
        HidingObject = null;
        // Resets the round count and the scores. Roles stay as the last round left them.
        CurrentRound = 1;

        // The controllers the players carry now are destroyed; the ones of their roles are added below.
        if (PlayerOneRole == Constants.PlayerRole.Hider)
        {
            Destroy(PlayerOneObject.GetComponent<HiderController>());
            Destroy(PlayerTwoObject.GetComponent<SeekerController>());
        }
        else
        {
            Destroy(PlayerOneObject.GetComponent<SeekerController>());
            Destroy(PlayerTwoObject.GetComponent<HiderController>());
        }

        _PlayerOneScore = 0;
        _PlayerTwoScore = 0;

        ParseTilemap();

        if (PlayerOneRole == Constants.PlayerRole.Hider)
        {
            HiderPlayerObject = PlayerOneObject;
            SeekerPlayerObject = PlayerTwoObject;
        }
        else
        {
            HiderPlayerObject = PlayerTwoObject;
            SeekerPlayerObject = PlayerOneObject;
        }

        HiderPlayerObject.AddComponent<HiderController>();
        SeekerPlayerObject.AddComponent<SeekerController>();

        ChangeGamePhase(new BeginPhase());
    }

    /// <summary>
    /// This method will populate the _HidableTiles collection with Game Objects that the Tilemap will render on the map.
    /// </summary>
    private void ParseTilemap()
    {
        _HidableTiles = new List<Tuple<Vector3, HidableMetadata>>();

        // Find the tilemap, convert it to a list of position and sprite. Delete the hidables in the tilemap by clearing it.
        var hidables = GameObject.Find("hidablesTilemap").GetComponent<Tilemap>();
        var blank = (Tile)ScriptableObject.CreateInstance(typeof(Tile));
        blank.sprite = Resources.Load("blank") as Sprite;
        var originalTiles = new List<TileBase>();

        // The max bounds are exclusive, so every cell in cellBounds is visited exactly once.
        for (int x = hidables.cellBounds.xMin; x < hidables.cellBounds.xMax; x++)
        {
            for (int y = hidables.cellBounds.yMin; y < hidables.cellBounds.yMax; y++)
            {
                // Object is created at the center of the tile (0.365 unity scale) in y axis
                var localPlace = new Vector3Int(x, y, hidables.cellBounds.zMin);
                var place = hidables.CellToWorld(localPlace) + new Vector3(0, 0.365f, 0);

                if (hidables.HasTile(localPlace))
                {
                    // Store this game object in a registry.
                    TileBase tileBase = hidables.GetTile(localPlace);
                    // Tiles whose name has no entry in HidableGameObjects are not registered and
                    // are left on the tilemap.
                    if (HidablesManager.Instance.HidableGameObjects.ContainsKey(tileBase.name))
                    {
                        var metadata = HidablesManager.Instance.HidableGameObjects[tileBase.name];
                        _HidableTiles.Add(new Tuple<Vector3, HidableMetadata>(place, metadata));
                        originalTiles.Add(tileBase);
                    }
                }
            }
        }

        // Clear the hidables.
        foreach (var originalTile in originalTiles)
        {
            // SwapTile replaces every cell that uses this tile asset. If the same asset appears
            // more than once in originalTiles, the later swaps find nothing left to replace.
            hidables.SwapTile(originalTile, blank);
        }
    }

    /// <summary>
    /// Creates the hiding spots from the hidablesTilemap. This is called by Start.
    /// </summary>
    private void GenerateHidingSpots()
    {
        // Collect all of the other hiding spots into another collection.
        List<Tuple<Vector3, HidableMetadata>> otherHides = new List<Tuple<Vector3, HidableMetadata>>();

        // Iterate the registry from this class and populate the list.
        foreach (var pair in _HidableTiles)
        {
            // Required hiding spots are always spawned. Optional ones are only collected here and
            // drawn from below.
            if (pair.Item2.Controller.IsOptionalHidable)
            {
                // Add to the OtherHides collection.
                otherHides.Add(pair);
            }
            else
            {
                // Create the object at the appropriate game position and add to the Game Objects container gameobject.
                var obj = Instantiate(pair.Item2.GameObject);
                // The prefab's own position is kept as an offset from the tile's world point.
                obj.transform.position = pair.Item1 + obj.transform.position;
                obj.transform.parent = GameObjects.transform;
            }
        }

        // A fresh GUID-based seed gives a different choice of optional spots on each run.
        var rand = new System.Random(System.Guid.NewGuid().GetHashCode());
        // Ordering by a random key shuffles the spots. Take returns every spot if
        // OptionalHidingSpotCount exceeds the number available, and none if the count is zero or
        // negative.
        foreach (var pair in otherHides.OrderBy(x => rand.Next()).Take(OptionalHidingSpotCount))
        {
            // Create the object at the appropriate game position and add to the Game Objects container gameobject.
            var obj = Instantiate(pair.Item2.GameObject);
            obj.transform.position = pair.Item1 + obj.transform.position;
            obj.transform.parent = GameObjects.transform;
        }
    }

    /// <summary>
    /// Displays a hint based on the position of the seeker and the hider.
    /// </summary>
    public void DisplayHint()
    {
        // Show the hint display instead of the hint panel
        Utilities.FindChild(HintUI, "HintPanel").SetActive(false);
        Utilities.FindChild(HintUI, "HintDisplay").SetActive(true);

        // Determine the distance
        float distance = Mathf.Abs(Vector3.Distance(HidingObject.transform.position, SeekerPlayerObject.transform.position));
        // Maps distance to a fill of 1 - distance / 10. At distance 0 the fill is 1, at 2 it is
        // 0.8, at 5 it is 0.5, and at 10 or more it would be 0 or below, so it is raised to 0.05.
        float distanceFilledAmount = (500 - (distance * 50)) / 500;

        if (distanceFilledAmount > 1)
        {
            distanceFilledAmount = 1;
        }
        else if (distanceFilledAmount < 0.05f)
        {
            // We need some filling because its completely empty.
            distanceFilledAmount = 0.05f;
        }

        // Play a certain sound effect depending on the distance.
        if (distanceFilledAmount >= 0.5f)
        {
            // HOT
            if (AudioManager.Instance != null && AudioManager.Instance.HintHotAudio != null)
            {
                AudioManager.Instance.PlaySFX(AudioManager.Instance.HintHotAudio, false);
            }

            // Show seeker the hint animation.
            if (HiderPlayerObject.GetComponent<SpriteRenderer>().sprite.name.Contains("One"))
            {
                Utilities.FindChild(HintUI, "HintDisplay").GetComponent<Animator>().Play("CharacterOneHot");
            }
            else
            {
                Utilities.FindChild(HintUI, "HintDisplay").GetComponent<Animator>().Play("CharacterTwoHot");
            }
        }
        else
        {
            // COLD
            if (AudioManager.Instance != null && AudioManager.Instance.HintColdAudio != null)
            {
                AudioManager.Instance.PlaySFX(AudioManager.Instance.HintColdAudio, false);
            }

            // Show seeker the hint animation.
            if (HiderPlayerObject.GetComponent<SpriteRenderer>().sprite.name.Contains("One"))
            {
                Utilities.FindChild(HintUI, "HintDisplay").GetComponent<Animator>().Play("CharacterOneCold");
            }
            else
            {
                Utilities.FindChild(HintUI, "HintDisplay").GetComponent<Animator>().Play("CharacterTwoCold");
            }
        }

        // Change the colors immediately before the seeker sees it.
        var image = Utilities.FindChild(Utilities.FindChild(HintUI, "HintDisplay"), "Fill").GetComponent<Image>();
        image.fillAmount = distanceFilledAmount;
        // The colour runs from blue at fill 0 to red at fill 1. The 0.05 floor therefore shows an
        // almost pure blue.
        image.color = Color.Lerp(Color.blue, Color.red, distanceFilledAmount);
    }
}
