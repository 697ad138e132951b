/*
 * Drives the hide-and-seek game through a Level harness. Each test loads a level and feeds it text
 * commands through Play, which asserts that every command was accepted. It then reads back the
 * phase, players, screens, cameras, sounds and sorting orders. Tests reuse shared command
 * sequences, such as HideInBarrel and the HiderWinsRound string, so changing a timing or a
 * position in the level shifts many tests at once. Parallel runs are switched off for the assembly
 * because the tests share GameManager.Instance, InputManager.Instance, AudioManager.Instance, the
 * static Input axes and PauseMenu.CanPause.
 */
using System;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the players do, played through the example's level and commands, then the rules that play rests on.
public class GameTests
{
    /// <summary>
    /// Runs the commands in order against one level and returns it so calls can chain. A command
    /// that Run rejects fails the test with the command text as the message, and the later commands
    /// are not run.
    /// </summary>
    private static Level Play(Level level, params string[] commands)
    {
        foreach (var command in commands) Assert.True(level.Run(command), command);
        return level;
    }

    /// <summary>
    /// Single throws unless exactly one direct child of GameObjects is a barrel clone at exactly
    /// this x, so the exact float comparison depends on barrels sitting at whole positions such as
    /// -4.
    /// </summary>
    private static GameObject Barrel(Level level, float x) =>
        level.Game.GameObjects.transform.Cast<Transform>().Single(spot => spot.name == "Barrel(Clone)" && spot.position.x == x).gameObject;

    /// <summary>
    /// Returns null rather than stale text while the screen is inactive, so an assertion on the
    /// text also proves the screen is showing.
    /// </summary>
    private static string Text(GameObject screen) => screen.activeSelf ? screen.GetComponent<TextMeshProUGUI>().text : null;
    /// <summary>
    /// Joins the clip names of every playing AudioSource with commas, for example
    /// "music,footsteps-grass"; the order is whatever FindObjectsOfType returns, and exact-match
    /// assertions depend on it.
    /// </summary>
    private static string Sounds() => string.Join(",", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name));
    /// <summary>
    /// Folds the path through Utilities.FindChild one name at a time: "PCLegend/HideLegend" finds
    /// PCLegend under the parent, then HideLegend under that. Because activeInHierarchy is used, an
    /// inactive ancestor also makes the child count as not shown.
    /// </summary>
    private static bool Shown(GameObject parent, string path) => path.Split('/').Aggregate(parent, Utilities.FindChild).activeInHierarchy;

    /// <summary>The first hider walks from (-1, 0) into the barrel at (-4, 2.365) and confirms it; the seeker's turn begins.</summary>
    private static Level HideInBarrel(Level level) => Play(level, "press Submit", "left 75", "up 59", "press Interact", "press Submit", "wait 55", "press Submit");

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void StartLevel(int firstHider)
    {
        var level = Level.Load(firstHider: firstHider);
        var game = level.Game;
        Assert.Equal(4, game.TimerIntervals.Count);
        Assert.Equal(0.8f, game.HiderVirtualCamera.m_Lens.OrthographicSize);
        Assert.Equal(0f, game.PlayerVirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_DeadZoneWidth);
        var names = game.GameObjects.transform.Cast<Transform>().Select(t => t.name).ToList();
        Assert.Equal(2, names.Count(n => n == "Barrel(Clone)"));
        // Every child of GameObjects other than the two barrels must be an optional hiding spot,
        // or this count fails.
        Assert.Equal(2 + game.OptionalHidingSpotCount, names.Count);
        var hidables = GameObject.Find("hidablesTilemap").GetComponent<Tilemap>();
        Assert.Equal("", hidables.GetTile(new Vector3Int(-4, 2, 0)).name);
        Assert.Equal("Rock", hidables.GetTile(new Vector3Int(0, -3, 0)).name);
        Assert.Equal("CharacterOneController", level.PlayerOne.GetComponent<Animator>().runtimeAnimatorController.name);
        Assert.Equal("CharacterTwoController", level.PlayerTwo.GetComponent<Animator>().runtimeAnimatorController.name);
        // The role follows firstHider, not player number: the chosen player must be the game's
        // HiderPlayerObject and carry the HiderController.
        var hider = firstHider == 1 ? level.PlayerOne : level.PlayerTwo;
        Assert.Same(hider, game.HiderPlayerObject);
        Assert.NotNull(hider.GetComponent<HiderController>());
        Assert.NotNull(game.SeekerPlayerObject.GetComponent<SeekerController>());
        Assert.IsType<BeginPhase>(game.CurrentGamePhase);
        Assert.Equal("HIDER", game.RoleText.text);
        Assert.True(game.ReadyScreen.activeSelf);
    }

    [Fact]
    public void MoveByDominantAxisKeyboardBeforePad()
    {
        // Before the first Submit nothing moves, so the player stays at its start x of -1.
        var level = Play(Level.Load(), "left 10");
        var player = level.PlayerOne.transform;
        Assert.Equal(-1f, player.position.x);
        Play(level, "press Submit", "left 10", "wait");
        // Ten frames of left followed by a wait land at -1.4. That is 0.4 units, which at the 2
        // units a second checked below is 0.2 s of walking.
        Assert.Equal(-1.4f, player.position.x, 3);
        Play(level, "left+up 5");
        Assert.Equal("WalkBack", level.PlayerOne.GetComponent<Animator>().state);
        Play(level, "right+pad-down 5");
        Assert.Equal("WalkRight", level.PlayerOne.GetComponent<Animator>().state);
        Play(level, "pad-down 5", "wait");
        Assert.Equal("Idle", level.PlayerOne.GetComponent<Animator>().state);
        // The positions trace as follows. left+up moves only up 0.2, showing WalkBack. Keyboard
        // right wins over pad down and moves right 0.2 to -1.2. pad-down alone then brings y back
        // to 0.
        Assert.Equal(-1.2f, player.position.x, 3);
        Assert.Equal(0f, player.position.y, 3);
        // At twice the frame rate, 0.2 s of walking still covers 2 units a second.
        Input.SetAxis("Horizontal", 1);
        // Drives the engine directly with twenty 0.01 s frames: 0.2 s at 2 units a second adds
        // 0.4, taking -1.2 to -0.8.
        for (int i = 0; i < 20; i++) Engine.Frame(0.01f);
        // The axis is released before the wait so the waiting frames add no further movement.
        Input.SetAxis("Horizontal", 0);
        Play(level, "wait");
        Assert.Equal(-0.8f, player.position.x, 3);
    }

    [Fact]
    public void FootstepsFollowTheTileAndFadeOut()
    {
        var level = Play(Level.Load(), "press Submit", "left 5");
        // Only the music and the grass footsteps play after five frames on the starting tile.
        Assert.Equal("music,footsteps-grass", Sounds());
        Play(level, "right 40");
        Assert.Contains("footsteps-stone", Sounds());
        Play(level, "right 130");
        Assert.Contains("footsteps-wood", Sounds());
        AudioSource Fresh() => UnityEngine.Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == "footsteps-wood" && s.time < 0.1f);
        while (Fresh() == null) Play(level, "right 1");
        var footsteps = Fresh();
        Play(level, "wait 3");
        // Three frames later the source still plays at reduced volume, which shows a fade rather
        // than a cut.
        Assert.True(footsteps.isPlaying && footsteps.volume < 1f);
        Play(level, "wait 25");
        // An ambient sound may start by now; no footsteps may still play.
        Assert.DoesNotContain("footsteps", Sounds());
    }

    [Fact]
    public void HideLeaveAndConfirm()
    {
        // Interact away from any hiding spot leaves HidingObject null.
        var level = Play(Level.Load(), "press Submit", "press Interact");
        var game = level.Game;
        Assert.Null(game.HidingObject);
        // 75 frames left and 59 up reach the barrel at -4. Hiding there locks movement and pausing
        // and swaps the hide legend for the unhide legend.
        Play(level, "left 75", "up 59", "press Interact");
        var barrel = Barrel(level, -4);
        Assert.Same(barrel, game.HidingObject);
        Assert.False(level.PlayerOne.GetComponent<BasicMovement>().CanMove);
        Assert.False(PauseMenu.CanPause);
        Assert.Equal("Fade", level.PlayerOne.GetComponent<Animator>().state);
        Assert.True(Shown(level.PlayerOne, "PCLegend/UnhideLegend"));
        Play(level, "press Interact");
        Assert.Null(game.HidingObject);
        Assert.True(Shown(level.PlayerOne, "PCLegend/HideLegend"));
        // Re-hiding and submitting confirms the spot. After 40 frames the hiding phase still runs;
        // 15 more frames, 55 in all, reach the intermission. There only the seeker is active, and
        // the hider camera's y matches the barrel's.
        Play(level, "press Interact", "press Submit", "wait 40");
        Assert.IsType<HidingPhase>(game.CurrentGamePhase);
        Play(level, "wait 15");
        Assert.IsType<IntermissionPhase>(game.CurrentGamePhase);
        Assert.False(level.PlayerOne.activeSelf);
        Assert.True(level.PlayerTwo.activeSelf);
        Assert.Equal("SEEKER", game.RoleText.text);
        Assert.Same(game.HiderVirtualCamera, UnityEngine.Object.FindObjectOfType<CinemachineBrain>().ActiveVirtualCamera);
        Assert.Equal(barrel.transform.position.y, game.HiderVirtualCamera.transform.position.y);
    }

    [Fact]
    public void SeekWrongSpotThenRightOne()
    {
        var level = HideInBarrel(Level.Load());
        // Interacting at a spot the hider is not in leaves the seeking phase running.
        Play(level, "right 75", "down 41", "press Interact");
        Assert.IsType<SeekingPhase>(level.Game.CurrentGamePhase);
        // Interacting at the barrel ends round one for the seeker. It reveals player one with its
        // animation and sound, hides the hint UI and switches to the hider camera.
        Play(level, "left 200", "up 100", "press Interact");
        Assert.Equal("ROUND 1: SEEKER WINS", Text(level.Game.RoundResultScreen));
        Assert.True(level.PlayerOne.activeSelf);
        Assert.Equal("Reveal", level.PlayerOne.GetComponent<Animator>().state);
        Assert.Contains("reveal", Sounds());
        Assert.False(level.Game.HintUI.activeSelf);
        Assert.Same(level.Game.HiderVirtualCamera, UnityEngine.Object.FindObjectOfType<CinemachineBrain>().ActiveVirtualCamera);
    }

    [Fact]
    public void HintOncePerSeekingPhase()
    {
        var level = HideInBarrel(Level.Load());
        Play(level, "left 100", "press Hint");
        var fill = Utilities.FindChild(level.Game.HintUI, "Fill").GetComponent<Image>();
        // The fill is compared to three decimals. The display state joins the hider's sprite name
        // with the hint level.
        Assert.Equal(0.7432f, fill.fillAmount, 3);
        Assert.Equal("CharacterOneHot", Utilities.FindChild(level.Game.HintUI, "HintDisplay").GetComponent<Animator>().state);
        Assert.Contains("hint-hot", Sounds());
        Play(level, "right 250", "press Hint");
        // A second hint after moving 250 frames right leaves the fill unchanged, so only the first
        // hint in the phase takes effect.
        Assert.Equal(0.7432f, fill.fillAmount, 3);
    }

    [Fact]
    public void HintColdClampsToTheFloor()
    {
        // The sprites are swapped, so the hider uses CharacterTwo and the display state becomes
        // CharacterTwoCold.
        var level = HideInBarrel(Level.Load(playerOneSprite: "CharacterTwo", playerTwoSprite: "CharacterOne"));
        Play(level, "right 400", "press Hint");
        var fill = Utilities.FindChild(level.Game.HintUI, "Fill").GetComponent<Image>();
        // Far from the barrel the fill clamps at 0.05, and its colour is 5% of the way from blue
        // to red.
        Assert.Equal(0.05f, fill.fillAmount);
        Assert.Equal(Color.Lerp(Color.blue, Color.red, 0.05f), fill.color);
        Assert.Equal("CharacterTwoCold", Utilities.FindChild(level.Game.HintUI, "HintDisplay").GetComponent<Animator>().state);
        Assert.Contains("hint-cold", Sounds());
    }

    [Theory]
    [InlineData(Constants.Difficulties.Easy, 90f, 120f)]
    [InlineData(Constants.Difficulties.Medium, 60f, 90f)]
    [InlineData(Constants.Difficulties.Hard, 30f, 60f)]
    public void RoundTimeByDifficulty(Constants.Difficulties difficulty, float hiderTime, float seekerTime)
    {
        var level = Play(Level.Load(difficulty: difficulty), "press Submit");
        Assert.Equal(hiderTime, level.Game.CurrentGamePhase.TimeLeft);
        Play(level, "wait 100");
        // 100 frames take 2 s off the clock, so each frame counts 0.02 s.
        Assert.Equal(hiderTime - 2f, level.Game.CurrentGamePhase.TimeLeft, 3);
        // hiderTime × 50 frames use up the hiding time, and 55 more match the delay before seeking
        // seen after a confirmed hide. For Medium that is 60 × 50 + 55 = 3055 frames.
        Play(level, $"wait {(int)(hiderTime * 50) + 55}", "press Submit");
        Assert.Equal(seekerTime, level.Game.CurrentGamePhase.TimeLeft);
    }

    [Fact]
    public void TimerTicksAtTheRegisteredIntervals()
    {
        var level = Play(Level.Load(difficulty: Constants.Difficulties.Easy), "press Submit");
        var timer = level.Game.Timer.GetComponent<Animator>();
        int ticks = 0;
        // 4500 frames of 0.02 s is 90 s, the whole Easy hiding time.
        for (int frame = 0; frame < 4500; frame++)
        {
            float before = timer.stateTime;
            level.Frames(1);
            // A tick is counted whenever the TimerTick state's time drops, meaning the state
            // restarted.
            if (timer.state == "TimerTick" && timer.stateTime < before) ticks++;
        }
        // 60, 30 and 15 s left, then each second from 9 down to 1: the range's ends do not count.
        Assert.Equal(12, ticks);
        // Pins two edge cases of the interval types directly: the flagged range 0 to 3000 reports
        // reached for the arguments 1 and 0, and the single value 1000 does not for 1000 and 980.
        Assert.True(new TimerIntervalRange(0, 3000, true).IsReached(1, 0));
        Assert.False(new TimerIntervalValue(1000).IsReached(1000, 980));
    }

    /// <summary>
    /// One round in which the hider is never found. The leading Submit clears the previous round's
    /// result, which is why round one skips it. The next Submit begins the round. 1560 frames
    /// outlast Hard's 30 s of hiding (1500 frames) plus the 55-frame wait. A Submit starts seeking,
    /// and 3010 frames outlast the 60 s of seeking (3000 frames).
    /// </summary>
    private const string HiderWinsRound = "press Submit,press Submit,wait 1560,press Submit,wait 3010";

    [Theory]
    [InlineData(2, "PLAYER 2 WINS")]
    [InlineData(3, "PLAYER 1 WINS")]
    public void RoundsSwapRolesAndTheHigherScoreWins(int rounds, string result)
    {
        var level = Level.Load(rounds: rounds, difficulty: Constants.Difficulties.Hard);
        Play(level, HiderWinsRound.Split(',').Skip(1).ToArray());
        Assert.Equal("ROUND 1: HIDER WINS", Text(level.Game.RoundResultScreen));
        // Roles swap after round one, so player two hides next.
        Assert.Same(level.PlayerTwo, level.Game.HiderPlayerObject);
        for (int round = 2; round <= rounds; round++) Play(level, HiderWinsRound.Split(','));
        Assert.Equal(result, Text(level.Game.ResultScreen));
        // Roles do not swap after the final round: that round's hider is still HiderPlayerObject.
        Assert.Same(rounds == 2 ? level.PlayerTwo : level.PlayerOne, level.Game.HiderPlayerObject);
    }

    [Fact]
    public void PointGoesToTheSeekerWhoFindsThenPlayAgain()
    {
        var level = Level.Load(difficulty: Constants.Difficulties.Hard);
        Play(level, HiderWinsRound.Split(',').Skip(1).ToArray());
        // In round two, player two hides at the spot reached by right 75 and down 41. Player one
        // seeks and interacts there, taking the point and winning 2 to 0.
        Play(level, "press Submit", "press Submit", "right 75", "down 41", "press Interact", "press Submit", "wait 55", "press Submit", "right 125", "down 41", "press Interact");
        Assert.Equal("PLAYER 1 WINS", Text(level.Game.ResultScreen));
        // Submit on the final result restarts at round one. Each player then holds exactly one
        // role component, with none stacked from the earlier game. Player two hides first because
        // the last round's hider keeps the role.
        Play(level, "press Submit", "wait");
        Assert.IsType<BeginPhase>(level.Game.CurrentGamePhase);
        Assert.Equal(1, level.Game.CurrentRound);
        Assert.Single(level.PlayerTwo.GetComponents<HiderController>());
        Assert.Single(level.PlayerOne.GetComponents<SeekerController>());
        Assert.Empty(level.PlayerTwo.GetComponents<SeekerController>());
        Assert.Empty(level.PlayerOne.GetComponents<HiderController>());
        // The opening Submit is skipped again because the result screen was already dismissed.
        Play(level, HiderWinsRound.Split(',').Skip(1).Concat(HiderWinsRound.Split(',')).ToArray());
        Assert.Equal("PLAYER 2 WINS", Text(level.Game.ResultScreen));
    }

    [Fact]
    public void ControllerSwitchesLegendsOnlyWhileHidingOrSeeking()
    {
        var level = Level.Load();
        int changes = 0;
        InputManager.Instance.InputStateChanged += (sender, e) => changes++;
        // Switching to a controller during BeginPhase does not show the controller legend.
        Play(level, "controller on");
        Assert.False(Shown(level.PlayerOne, "ControllerLegend"));
        Play(level, "controller off", "press Submit", "controller on");
        Assert.True(Shown(level.PlayerOne, "ControllerLegend"));
        Assert.False(Shown(level.PlayerOne, "PCLegend"));
        HideInBarrel(level);
        Play(level, "controller off");
        Assert.True(Shown(level.PlayerTwo, "PCLegend"));
        Assert.True(Shown(level.Game.HintUI, "HintPanel/PCLegend"));
        Assert.False(Shown(level.Game.HintUI, "HintPanel/ControllerLegend"));
        // The on, off, on, off switches give four events, including those fired while the legends
        // did not change.
        Assert.Equal(4, changes);
    }

    [Fact]
    public void PauseStopsTheRoundButNotWhileHidden()
    {
        var level = Play(Level.Load(), "press Submit", "press Pause");
        var states = new System.Collections.Generic.List<Constants.GameState>();
        // The handler is attached after pausing, so it records only later state changes.
        GameManager.Instance.GameStateChanged += (sender, e) => states.Add(e.NewState);
        Assert.Equal(Constants.GameState.Paused, GameManager.Instance.GameState);
        Assert.Equal(0.1f, AudioManager.Instance.GetMusicVolume(), 3);
        // 50 frames of walking while paused leave x at -1. Unpausing restores music from 0.1 to
        // 0.5. TimeLeft shows a single 0.02 s frame taken from the 60 s.
        Play(level, "left 50", "press Pause");
        Assert.Equal(-1f, level.PlayerOne.transform.position.x);
        Assert.Equal(59.98f, level.Game.CurrentGamePhase.TimeLeft, 3);
        Assert.Equal(0.5f, AudioManager.Instance.GetMusicVolume(), 3);
        // Pause is ignored while hidden in the barrel, so the only recorded change is the return
        // to Running.
        Play(level, "left 75", "up 59", "press Interact", "press Pause");
        Assert.Equal(new[] { Constants.GameState.Running }, states);
    }

    [Fact]
    public void AmbienceNeverRepeatsTheLastSourceUnlessForced()
    {
        var level = Level.Load();
        Assert.Equal("music", Sounds());
        var music = UnityEngine.Object.FindObjectOfType<GameAudioController>();
        music.LowerAudioPlayTime = music.UpperAudioPlayTime = 1000;
        foreach (var ambient in music.AmbientAudios) ambient.AmbientChance = 100;
        // With every ambient chance at 100, the started letters must alternate: b, then at least
        // four wb pairs, optionally ending in w. The same source never starts twice in a row.
        Assert.Matches("^b(wb){4,}w?$", Started(level, 1000));
        foreach (var ambient in music.AmbientAudios) ambient.AmbientChance = 0;
        // Even at chance 0, at least one b or w clip starts within 60 frames.
        Assert.Matches("^[bw]+$", Started(level, 60));
    }

    /// <summary>The first letters of the clips started during the frames.</summary>
    private static string Started(Level level, int frames)
    {
        string started = "";
        for (int frame = 0; frame < frames; frame++)
        {
            level.Frames(1);
            // A clip counts in the frame in which it is playing at exactly time 0. The music
            // started at load, so it never appears, and several starts in one frame follow
            // FindObjectsOfType order.
            started += string.Concat(UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.time == 0).Select(s => s.clip.name[0]));
        }
        return started;
    }

    [Fact]
    public void DepthSortingByOriginAxisAndThrottle()
    {
        var level = Play(Level.Load(), "press Submit", "up 100");
        // After walking up, player one sorts below 100, while the barrel at -4 sits at 98.
        Assert.True(level.PlayerOne.GetComponent<SpriteRenderer>().sortingOrder < 100);
        Assert.Equal(98, Barrel(level, -4).GetComponent<SpriteRenderer>().sortingOrder);
        // Each case loads a fresh scene with one sprite at (2, -3.5). It sets the private origin
        // and axis fields before the first frame.
        foreach (var (origin, axis, expected) in new[] { (SortingOrigin.Top, SortingAxis.Y, 103), (SortingOrigin.Pivot, SortingAxis.Y, 103), (SortingOrigin.Left, SortingAxis.X, 98), (SortingOrigin.Right, SortingAxis.X, 97) })
        {
            DepthSorter sorter = null;
            Engine.LoadScene(() =>
            {
                var thing = new GameObject("Thing");
                thing.transform.position = new Vector3(2f, -3.5f, 0);
                thing.AddComponent<SpriteRenderer>().sprite = Level.Art("Thing");
                sorter = thing.AddComponent<DepthSorter>();
                Level.Serialize(sorter, "_SortingOrigin", origin);
                Level.Serialize(sorter, "_SortingAxis", axis);
            });
            Engine.Frame(Level.FrameSeconds);
            Assert.Equal(expected, sorter.GetComponent<SpriteRenderer>().sortingOrder);
            sorter.transform.position = new Vector3(-20f, -20f, 0);
            Engine.Frame(Level.FrameSeconds);
            // After the move, one frame later the order is unchanged, so sorting is throttled.
            // Five more frames then bring an update.
            Assert.Equal(expected, sorter.GetComponent<SpriteRenderer>().sortingOrder);
            for (int frame = 0; frame < 5; frame++) Engine.Frame(Level.FrameSeconds);
            Assert.NotEqual(expected, sorter.GetComponent<SpriteRenderer>().sortingOrder);
        }
    }

    [Fact]
    public void MessageBoxAnswersEmptyWithoutUser32()
    {
        // Where the native dialog cannot be shown, Show answers with an empty string instead of
        // throwing.
        Assert.Equal(string.Empty, new CustomMessageBox().Show("Quit?", "Program", CustomMessageBoxButtons.YesNo, CustomMessageBoxIcons.Question));
    }
}
