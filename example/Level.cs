// The start does Unity's part: it builds the level scene the game looks up, as the scene would hold
// it (missing art is blank), runs its frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Owns one built scene. Load fills it through Build, Frames advances it, Run turns a typed command
/// into input plus frames, and Describe reads back what a player would see and hear. A caller loads
/// once, then alternates Run and Describe.
/// </summary>
public class Level
{
    /// <summary>
    /// Unscaled seconds handed to Engine.Frame for each frame. Fifty frames make one second, so
    /// "wait 50" passes one second, or less game time when the time scale is below 1.
    /// </summary>
    public const float FrameSeconds = 0.02f;
    public GameController Game;
    public GameObject PlayerOne, PlayerTwo;
    private CinemachineBrain _Brain;
    /// <summary>
    /// Every object made through Screen, in creation order. Describe walks these roots directly
    /// because they start inactive, and GameObject.Find skips inactive objects.
    /// </summary>
    private readonly List<GameObject> _Screens = new List<GameObject>();

    /// <summary>Sets what the game's menu sets, then loads the level.</summary>
    public static Level Load(int rounds = 2, Constants.Difficulties difficulty = Constants.Difficulties.Medium, int firstHider = 1,
        string playerOneSprite = "CharacterOne", string playerTwoSprite = "CharacterTwo")
    {
        // These static settings are written before LoadScene, so they are already in place when
        // Awake and Start run on the new scene's behaviours.
        GameController.NumberOfRounds = rounds;
        GameController.Difficulty = difficulty;
        // Only firstHider 1 makes player one the hider; 0, 2 or any other value makes player one
        // the seeker. The two players always get opposite roles.
        GameController.PlayerOneRole = firstHider == 1 ? Constants.PlayerRole.Hider : Constants.PlayerRole.Seeker;
        GameController.PlayerTwoRole = firstHider == 1 ? Constants.PlayerRole.Seeker : Constants.PlayerRole.Hider;
        // A name with no matching PNG gives null, and so does a .controller file, because "as
        // Sprite" turns any non-sprite into null.
        GameController.PlayerOneSprite = Resources.Load(playerOneSprite) as Sprite;
        GameController.PlayerTwoSprite = Resources.Load(playerTwoSprite) as Sprite;
        var level = new Level();
        // LoadScene destroys the previous scene's objects and runs Build with Awake held back. It
        // then wakes every active root, so all fields set in Build are in place before any Awake
        // runs.
        Engine.LoadScene(level.Build);
        // This one frame runs Start on every live behaviour, so the returned level is already past
        // its first Update.
        level.Frames(1);
        return level;
    }

    private void Build()
    {
        // The brain is kept so Describe can ask which virtual camera is live.
        _Brain = Make("Main Camera").AddComponent<CinemachineBrain>();
        Make("GameManager").AddComponent<GameManager>();
        // Clip lengths are in seconds: the reveal sound lasts 2 s and each hint sound 1 s.
        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.HiderRevealAudio = Clip("reveal", 2f);
        audio.HintHotAudio = Clip("hint-hot", 1f);
        audio.HintColdAudio = Clip("hint-cold", 1f);
        Make("InputManager").AddComponent<InputManager>();
        Make("PauseMenu").AddComponent<PauseMenu>();

        // Prefabs are assets, kept out of the live scene.
        var prefabs = Make("Prefabs");
        // Inactive, so the spot prefabs under it are skipped by Find, FindObjectsOfType, Wake and
        // Frame. Their Awake runs only on copies made by Instantiate, which resets the woken and
        // started flags.
        prefabs.SetActive(false);
        // The second argument becomes IsOptionalHidable: the barrel is the one spot that is not
        // optional, while the bush and crate are.
        var spots = new[] { Spot("Barrel", false, prefabs), Spot("Bush", true, prefabs), Spot("Crate", true, prefabs) };
        Make("HidablesManager").AddComponent<HidablesManager>().HidingSpotPrefabs = spots;

        var grass = Art("grass");
        var stone = Art("stone");
        var wood = Art("wood");
        var back = Make("baseTilemapBack").AddComponent<Tilemap>();
        var middle = Make("baseTilemapMiddle").AddComponent<Tilemap>();
        // Footstep clips are keyed by ground sprite and named after it, for example
        // footsteps-stone.
        back.gameObject.AddComponent<TileAudio>().AudioClips = new[] { Footsteps(grass), Footsteps(stone), Footsteps(wood) };
        // The floor spans x -6..8 and y -4..4, which is 15 by 9 cells. On the back map, x -6..-1
        // is grass and x 0..4 is stone; x 5..8 is wood on the middle map. So cell (5, 0) has wood
        // on the middle map and nothing on the back map.
        for (int x = -6; x <= 8; x++)
        {
            for (int y = -4; y <= 4; y++)
            {
                if (x < 5) back.SetTile(new Vector3Int(x, y, 0), Tile(x < 0 ? grass : stone));
                else middle.SetTile(new Vector3Int(x, y, 0), Tile(wood));
            }
        }

        // Tiles named after the spot prefabs become hiding spots; "Rock" has no prefab.
        var hidables = Make("hidablesTilemap").AddComponent<Tilemap>();
        // Each tile takes its sprite's name through Tile, so these tiles are named Barrel, Bush
        // and Crate. One tile object is shared by both cells of its kind.
        var barrel = Tile(Art("Barrel"));
        var bush = Tile(Art("Bush"));
        var crate = Tile(Art("Crate"));
        hidables.SetTile(new Vector3Int(-4, 2, 0), barrel);
        hidables.SetTile(new Vector3Int(4, -2, 0), barrel);
        hidables.SetTile(new Vector3Int(-2, 3, 0), bush);
        hidables.SetTile(new Vector3Int(1, 3, 0), bush);
        hidables.SetTile(new Vector3Int(3, 2, 0), crate);
        hidables.SetTile(new Vector3Int(-3, -3, 0), crate);
        hidables.SetTile(new Vector3Int(0, -3, 0), Tile(Art("Rock")));

        // The players start two units apart, one on each side of the origin. Each has no sprite
        // until one is assigned.
        PlayerOne = Player("PlayerOne", -1f);
        PlayerTwo = Player("PlayerTwo", 1f);

        // The screens start hidden, and RoleText sits inside ReadyScreen. Timer is a plain root
        // rather than a screen, so Describe's shown list never includes it.
        var readyScreen = Screen("ReadyScreen");
        var roleText = Make("RoleText", readyScreen).AddComponent<TextMeshProUGUI>();
        var timer = Make("Timer");
        timer.AddComponent<Animator>();
        var roundResultScreen = Screen("RoundResultScreen");
        roundResultScreen.AddComponent<TextMeshProUGUI>();
        var resultScreen = Screen("ResultScreen");
        resultScreen.AddComponent<TextMeshProUGUI>();
        var hintUI = Screen("HintUI");
        var hintPanel = Make("HintPanel", hintUI);
        Make("PCLegend", hintPanel);
        Make("ControllerLegend", hintPanel);
        // Describe finds HintDisplay and its Fill image under HintUI by these names.
        var hintDisplay = Make("HintDisplay", hintUI);
        hintDisplay.AddComponent<Animator>();
        Make("Fill", hintDisplay).AddComponent<Image>();

        // All three cameras start inactive at (0, 0, -10) with orthographic size 3; only the
        // player camera gets a framing transposer.
        var playerCamera = Camera("PlayerVirtualCamera");
        playerCamera.gameObject.AddComponent<CinemachineFramingTransposer>();
        var spawnCamera = Camera("SpawnVirtualCamera");
        var hiderCamera = Camera("HiderVirtualCamera");

        var music = Make("GameAudioController").AddComponent<GameAudioController>();
        music.BackgroundAudioClip = Clip("music", 180f);
        music.LowerAudioPlayTime = 4000;
        music.UpperAudioPlayTime = 9000;
        music.ForcePlay = true;
        // The ambient sources are children of the music object, and each of their clips is three
        // seconds long.
        music.AmbientAudios = new[] { Ambient("Birds", 40, music.gameObject, "birds-1", "birds-2"), Ambient("Wind", 25, music.gameObject, "wind") };

        // GameController is made last, once every object its fields name exists. Awake is still
        // held back until Build returns, so all the assignments below are set before it runs.
        Game = Make("GameController").AddComponent<GameController>();
        Game.PlayerOneObject = PlayerOne;
        Game.PlayerTwoObject = PlayerTwo;
        Game.RoleText = roleText;
        Game.Timer = timer;
        // An empty container; Describe lists its children as the spots.
        Game.GameObjects = Make("GameObjects");
        Game.ReadyScreen = readyScreen;
        Game.ResultScreen = resultScreen;
        Game.RoundResultScreen = roundResultScreen;
        Game.HintUI = hintUI;
        Game.PlayerVirtualCamera = playerCamera;
        Game.SpawnVirtualCamera = spawnCamera;
        Game.HiderVirtualCamera = hiderCamera;
        Game.OptionalHidingSpotCount = 2;
    }

    /// <summary>
    /// A new object sits at the origin, and setting transform.parent keeps that world position. For
    /// example, a legend made under PlayerOne at (-1, 0) gets local position (1, 0).
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        if (parent != null) gameObject.transform.parent = parent.transform;
        return gameObject;
    }

    /// <summary>
    /// Screens are made inactive and recorded in _Screens, so they stay hidden until something
    /// activates them.
    /// </summary>
    private GameObject Screen(string name)
    {
        var screen = Make(name);
        screen.SetActive(false);
        _Screens.Add(screen);
        return screen;
    }

    /// <summary>Sets a private serialized field, as Unity's scene loading does.</summary>
    public static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);

    /// <summary>
    /// A blank 100 by 100 texture with its pivot at the centre, named so that tiles and Describe
    /// can tell sprites apart.
    /// </summary>
    public static Sprite Art(string name)
    {
        var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    private static Tile Tile(Sprite sprite)
    {
        var tile = ScriptableObject.CreateInstance<Tile>();
        tile.name = sprite.name;
        tile.sprite = sprite;
        return tile;
    }

    /// <summary>
    /// Mono audio at 44,100 samples per second. The sample count is truncated, so 0.5 s gives
    /// 22,050 samples.
    /// </summary>
    private static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    private static TileAudio.TileAudios Footsteps(Sprite ground) =>
        new TileAudio.TileAudios { TileSprite = ground, MovementAudioClip = Clip("footsteps-" + ground.name, 0.5f) };

    /// <summary>
    /// Builds one prefab under the inactive Prefabs root, with the hidable tag, a sprite named
    /// after the spot, an Animator, a HidableController, and a DepthSorter whose private
    /// _RunOnlyOnce field is set to true.
    /// </summary>
    private static GameObject Spot(string name, bool optional, GameObject prefabs)
    {
        var spot = Make(name, prefabs);
        spot.tag = Constants.HidableTag;
        spot.AddComponent<SpriteRenderer>().sprite = Art(name);
        spot.AddComponent<Animator>();
        spot.AddComponent<HidableController>().IsOptionalHidable = optional;
        // Serialize looks only on the component's own type. If no field of that name exists there,
        // GetField returns null and SetValue throws.
        Serialize(spot.AddComponent<DepthSorter>(), "_RunOnlyOnce", true);
        return spot;
    }

    /// <summary>
    /// Each player gets PCLegend and ControllerLegend children, and each of those holds HideLegend
    /// and UnhideLegend. All of them start inactive.
    /// </summary>
    private static GameObject Player(string name, float x)
    {
        var player = Make(name);
        player.transform.position = new Vector3(x, 0, 0);
        player.AddComponent<SpriteRenderer>();
        var movement = player.AddComponent<BasicMovement>();
        // The movement is handed the Animator directly as it is added here.
        movement.animator = player.AddComponent<Animator>();
        movement.SpeedMultiplier = 2f;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<DepthSorter>();
        foreach (var legendName in new[] { "PCLegend", "ControllerLegend" })
        {
            var legend = Make(legendName, player);
            legend.SetActive(false);
            Make("HideLegend", legend).SetActive(false);
            Make("UnhideLegend", legend).SetActive(false);
        }
        return player;
    }

    private static CinemachineVirtualCamera Camera(string name)
    {
        var camera = Make(name).AddComponent<CinemachineVirtualCamera>();
        camera.gameObject.SetActive(false);
        camera.transform.position = new Vector3(0, 0, -10f);
        camera.m_Lens.OrthographicSize = 3f;
        return camera;
    }

    private static AmbientAudio Ambient(string name, int chance, GameObject parent, params string[] clips)
    {
        var ambient = Make(name, parent).AddComponent<AmbientAudio>();
        ambient.AmbientChance = chance;
        ambient.AudioClips = clips.Select(clip => Clip(clip, 3f)).ToArray();
        return ambient;
    }

    /// <summary>The keys the commands hold, each an input axis and its value.</summary>
    private static readonly Dictionary<string, (string, float)> _Axes = new Dictionary<string, (string, float)>
    {
        // Keys on the same axis overwrite each other: "left+right" sets Horizontal to -1 and then
        // to 1, so the player moves right.
        ["left"] = ("Horizontal", -1), ["right"] = ("Horizontal", 1), ["up"] = ("Vertical", 1), ["down"] = ("Vertical", -1),
        ["pad-left"] = ("Controller D-Pad X", -1), ["pad-right"] = ("Controller D-Pad X", 1),
        ["pad-up"] = ("Controller D-Pad Y", 1), ["pad-down"] = ("Controller D-Pad Y", -1),
    };

    /// <summary>
    /// A count of 0 runs no frame.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(FrameSeconds);
    }

    /// <summary>Runs one typed command; false when it is not one.</summary>
    public bool Run(string line)
    {
        // Words are split on spaces and empty ones are dropped, so "  wait   5 " reads as wait 5.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words.Length > 2) return false;
        int count = 1;
        // A second word must be a count of 0 or more, unless the command is press or controller,
        // whose second word is a name. So "left -3" and "wait x" are rejected.
        if (words.Length == 2 && words[0] != "press" && words[0] != "controller" && (!int.TryParse(words[1], out count) || count < 0)) return false;
        var keys = words[0].Split('+');
        // Every +-joined key must be an axis key. "left+jump" fails here and then matches no case
        // below, so Run returns false.
        if (keys.All(_Axes.ContainsKey))
        {
            // The axes hold their values for count frames and are then set back to 0. For example,
            // "up 25" walks up for half a second and then stops.
            foreach (var key in keys) Input.SetAxis(_Axes[key].Item1, _Axes[key].Item2);
            Frames(count);
            foreach (var key in keys) Input.SetAxis(_Axes[key].Item1, 0);
            return true;
        }
        switch (words[0])
        {
            case "wait":
                Frames(count);
                return true;
            // The button reads as down only in the next frame, because Input clears it at the end
            // of that frame.
            case "press" when words.Length == 2:
                Input.PressButton(words[1]);
                Frames(1);
                return true;
            case "controller" when words.Length == 2 && (words[1] == "on" || words[1] == "off"):
                // "on" names one joystick, while "off" leaves one empty name rather than none.
                Input.SetJoystickNames(words[1] == "on" ? "Gamepad" : "");
                Frames(1);
                return true;
            default:
                return false;
        }
    }

    /// <summary>What a player sees and hears now.</summary>
    public string Describe()
    {
        var lines = new List<string>();
        var phase = Game.CurrentGamePhase;
        // The time left is omitted while the timer is paused.
        lines.Add($"{phase.GetType().Name}, round {Game.CurrentRound} of {GameController.NumberOfRounds}, {GameManager.Instance.GameState}" +
            (Game.IsTimerPaused ? "" : $", time left {Number(phase.TimeLeft)} s") +
            $", timer {Game.Timer.GetComponent<Animator>().state} at {Number(Game.Timer.GetComponent<Animator>().stateTime)} s");
        foreach (var player in new[] { PlayerOne, PlayerTwo })
        {
            // Whichever player is not the current hider object is reported as the seeker.
            var role = player == Game.HiderPlayerObject ? "hider" : "seeker";
            var animator = player.GetComponent<Animator>();
            // A player with no sprite shows an empty name here.
            lines.Add($"{player.name} ({player.GetComponent<SpriteRenderer>().sprite?.name}, {role}): {(player.activeSelf ? "shown" : "hidden")} at {At(player.transform.position)}, " +
                $"{animator.state}, order {player.GetComponent<SpriteRenderer>().sortingOrder}");
        }
        // The screens and both players are walked as roots, and each item is listed by its path
        // from the root's name.
        var shown = _Screens.Concat(new[] { PlayerOne, PlayerTwo }).SelectMany(root => Shown(root, root.name)).ToList();
        lines.Add("shown: " + (shown.Count == 0 ? "nothing" : string.Join(", ", shown)));
        var hint = Utilities.FindChild(Game.HintUI, "HintDisplay");
        // The hint line appears only while HintDisplay and all its parents are active.
        if (hint.activeInHierarchy)
        {
            var fill = Utilities.FindChild(hint, "Fill").GetComponent<Image>();
            lines.Add($"hint: {hint.GetComponent<Animator>().state}, fill {Number(fill.fillAmount)}, colour ({Number(fill.color.r)}, {Number(fill.color.g)}, {Number(fill.color.b)})");
        }
        var live = _Brain.ActiveVirtualCamera;
        // With no live virtual camera, this line reads "camera: none".
        lines.Add($"camera: {live?.name ?? "none"}" + (live == null ? "" : $" at {At(live.transform.position)}"));
        var spots = Game.GameObjects.transform.Cast<Transform>().Select(spot => $"{spot.name} {At(spot.position)} {spot.GetComponent<Animator>().state} order {spot.GetComponent<SpriteRenderer>().sortingOrder}");
        lines.Add("spots: " + string.Join(", ", spots));
        // Only playing sources on active objects are listed, each with its clip name and volume.
        var sounds = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(source => source.isPlaying)
            .Select(source => $"{source.clip.name} {Number(source.volume)}");
        lines.Add("sound: " + string.Join(", ", sounds));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// An inactive object yields nothing, and neither do its children. A text shows as its path and
    /// quoted text, and an active leaf with no SpriteRenderer shows as its path; then active
    /// children are walked with their names appended. For example, an active ReadyScreen whose
    /// RoleText reads HIDER yields only ReadyScreen/RoleText "HIDER", because ReadyScreen has a
    /// child.
    /// </summary>
    private static IEnumerable<string> Shown(GameObject gameObject, string path)
    {
        if (!gameObject.activeInHierarchy) yield break;
        var children = gameObject.transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToList();
        var text = gameObject.GetComponent<TextMeshProUGUI>();
        if (text != null) yield return $"{path} \"{text.text}\"";
        else if (children.Count == 0 && gameObject.GetComponent<SpriteRenderer>() == null) yield return path;
        foreach (var child in children) foreach (var line in Shown(child.gameObject, path + "/" + child.name)) yield return line;
    }

    /// <summary>
    /// Two decimals with a dot in any culture, so 1.5 becomes 1.50.
    /// </summary>
    private static string Number(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// Only x and y are shown, so a camera's z of -10 is dropped.
    /// </summary>
    private static string At(Vector3 position) => $"({Number(position.x)}, {Number(position.y)})";
}
