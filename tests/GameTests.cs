/*
 * Drives the game through its own scenes and checks what a player would see. The constructor
 * resets the shared static state before each test: console capture, the first-play flag, the
 * session count, platform activation, sign-in and reported scores. Each test opens a scene, sends
 * command strings one at a time through Program.Do, then inspects scene objects it finds by name.
 * Round picks a mode and lets three seconds pass before a test touches the board. At finds one
 * chip by its position, and Chain forces chip kinds and bonuses before starting a drag. Console
 * output captured in printed is searched for messages such as ads and leaderboard display.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job through the host's own scenes, driven as a player does: typed pointer input, frame steps and
/// button methods called by name. Chip (column, row) sits at x = 55 * column, y = 55 * row + 10.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Collects everything the game writes to the console, so tests can look for messages such as
    /// "Ad shown".
    /// </summary>
    StringWriter printed = new StringWriter();

    public GameTests()
    {
        // xUnit builds a new instance for each test, so each test starts with an empty log.
        Console.SetOut(printed);
        // With first play off, no intro holds the round paused; only the intro test turns it back
        // on.
        GameParams.Instance.firstPlay = false;
        // The ad test sets this to 1 and expects an ad in its second round but not its first.
        GameController.playSesionCount = 0;
        PlayGamesPlatform.activated = false;
        Social.localUser.authenticated = false;
        Social.scores.Clear();
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Program.Do(command);
    }

    static void Round(string mode)
    {
        // The mode must be set before the scene opens. Tests look up chips only after the
        // three-second wait.
        GameParams.Instance.gameType = mode;
        Program.Open("Game");
        Run("wait 3");
    }

    /// <summary>
    /// Single fails on a gap as well as on two chips in one spot. For example, chip (2, 1) must sit
    /// at (110, 65, -2).
    /// </summary>
    static Cell At(int column, int row) => Program.Chips().Single(c => c.transform.position == new Vector3(55 * column, 55 * row + 10, -2));

    /// <summary>
    /// k runs from 0 to 62: column k % 7 and row k / 7 cover a 7 by 9 grid, so k = 15 checks chip
    /// (1, 2).
    /// </summary>
    static void BoardIsFull() => Assert.All(Enumerable.Range(0, 63), k => At(k % 7, k / 7));

    /// <summary>Gives the chips one kind and the bonuses, then drags through them, still holding on.</summary>
    static void Chain(string[] bonuses, params (int column, int row)[] cells)
    {
        // bonuses is read by the same index, so it needs at least as many entries as cells.
        for (int i = 0; i < cells.Length; i++)
        {
            At(cells[i].column, cells[i].row).type = 0;
            At(cells[i].column, cells[i].row).bonus = bonuses[i];
        }
        // The first point is pressed and the rest are moved through, so (1, 0) becomes "move 55
        // 10". No "up" is sent, so the caller decides when to let go.
        Run(cells.Select((c, i) => (i == 0 ? "down " : "move ") + 55 * c.column + " " + (55 * c.row + 10)).ToArray());
    }

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>()?.text ?? GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    static Animator Animator(string name) => GameObject.Find(name).GetComponent<Animator>();

    [Fact]
    public void ChainOfThreeScoresLeavesAndRefills()
    {
        Round("falling");
        Cell[] chain = { At(0, 0), At(1, 1), At(2, 1) };
        foreach (Cell cell in chain)
            cell.type = 0;
        LineRenderer trace = GameObject.Find("trace").GetComponent<LineRenderer>();
        // With two chips held the trace is red. The third chip turns it green.
        Run("down 0 10", "move 55 65");
        Assert.Equal(Color.red, trace.startColor);
        Run("move 110 65");
        Assert.Equal(Color.green, trace.startColor);
        Run("up", "wait 3");
        // Three plain chips score 60.
        Assert.Equal("60", Text("score"));
        Assert.All(chain, c => Assert.DoesNotContain(c.gameObject, Engine.objects));
        BoardIsFull();
    }

    [Fact]
    public void FarChipsOtherKindsShortChainsAndBacktrackScoreNothing()
    {
        Round("nofalling");
        foreach (Cell cell in new[] { At(0, 0), At(1, 0), At(2, 0) })
            cell.type = 0;
        At(1, 1).type = 1;
        // The first drag jumps from (0, 0) to (2, 0) and ends on a chip of another kind. The
        // second drag doubles back onto (1, 0).
        Run("down 0 10", "move 110 10", "move 55 10", "move 55 65", "up", "wait 1");
        Run("down 0 10", "move 55 10", "move 110 10", "move 55 10", "up", "wait 2");
        Assert.Equal("0", Text("score"));
    }

    [Fact]
    public void MultipliersCompoundAndTimeBonusLengthensTheRound()
    {
        Round("falling");
        Chain(new[] { "x2", "x3", "t15" }, (0, 0), (1, 0), (2, 0));
        Run("up", "wait 3");
        // The bonuses multiply: 60 × 2 × 3 = 360.
        Assert.Equal("360", Text("score"));
        // A new chip built with init(true) must show its bonus as its child sprite.
        GameObject chip = UnityEngine.Object.Instantiate(GameObject.Find("game").GetComponent<GameController>().chipsPrefab);
        chip.GetComponent<Cell>().init(true);
        Assert.Equal(chip.GetComponent<Cell>().bonus, chip.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        // Counting Round's wait, 101 seconds have passed. The 90-second round plus the 15-second
        // bonus ends at 105, so it is still open here.
        Run("wait 95");
        Assert.False(Animator("endMenu").bools.ContainsKey("pause"));
        Run("wait 5");
        // 01:30 plus 15 seconds gives 01:45.
        Assert.Equal("01:45", Text("totalTime"));
    }

    [Theory]
    [InlineData("falling")]
    [InlineData("nofalling")]
    public void RefillFollowsTheMode(string mode)
    {
        Round(mode);
        Cell[] before = Program.Chips();
        Cell above = At(0, 2);
        Chain(new[] { "", "", "" }, (0, 1), (1, 1), (2, 1));
        Run("up", "wait 3");
        BoardIsFull();
        // In falling mode the chip above slides down and a new chip enters at the top row, 8. In
        // nofalling mode chips stay put and a new chip fills the gap.
        if (mode == "falling")
        {
            Assert.Same(above, At(0, 1));
            Assert.DoesNotContain(At(0, 8), before);
        }
        else
        {
            Assert.Same(above, At(0, 2));
            Assert.DoesNotContain(At(0, 1), before);
        }
    }

    [Fact]
    public void RoundEndShowsTotalsReportsWhenSignedInAndShowsAnAdEveryThirdRound()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success => { });
        GameController.playSesionCount = 1;
        Round("nofalling");
        // Time runs out mid-drag: the chain scores, but its time bonus comes too late to reopen the round.
        Chain(new[] { "", "", "t15" }, (0, 0), (1, 0), (2, 0));
        // The chain is still held when the 90 seconds run out.
        Run("wait 110");
        // The total time stays 01:30, so the t15 bonus was not added.
        Assert.Equal(new[] { "01:30", "3", "1", "60" }, new[] { "totalTime", "pieces", "chains", "totalScore" }.Select(Text));
        // Scores are kept per leaderboard id as the list of values reported.
        Assert.Equal(new long[] { 60 }, Social.scores[GPGSIds.leaderboard_static_cookie]);
        Assert.DoesNotContain("Ad shown", printed.ToString());

        // This round is signed out, so no score is reported, no failure is printed, and this time
        // the ad appears.
        Social.localUser.authenticated = false;
        Round("falling");
        Run("wait 90");
        Assert.Single(Social.scores);
        Assert.DoesNotContain("Failed to report score", printed.ToString());
        Assert.Contains("Ad shown", printed.ToString());
    }

    [Fact]
    public void FirstPlayIntroThenPauseTogglesAndStopsTheClock()
    {
        GameParams.Instance.firstPlay = true;
        Round("falling");
        Assert.True(Animator("intro").bools["pause"]);
        Assert.Equal("01:30", Text("timer"));
        // The first SwitchPause closes the intro and starts the clock. The second pauses the game
        // and the third resumes it.
        Run("click game SwitchPause", "wait 2");
        Assert.False(Animator("intro").bools["pause"]);
        // Closing the intro leaves the pause panel's animator untouched.
        Assert.Empty(Animator("pause").bools);
        Assert.NotEqual("01:30", Text("timer"));
        Run("click game SwitchPause");
        Assert.True(Animator("pause").bools["pause"]);
        string stopped = Text("timer");
        Run("wait 3");
        Assert.Equal(stopped, Text("timer"));
        Run("click game SwitchPause");
        Assert.False(Animator("pause").bools["pause"]);
    }

    [Fact]
    public void PickingTheSameModeAgainDeselectsIt()
    {
        GameParams.Instance.gameType = "falling";
        Program.Open("Menu");
        Transform modes = GameObject.Find("modes").transform;
        Assert.Equal("falling", modes.GetChild(1).gameObject.name);
        // Choosing the mode that is already selected clears it to "none" and shows the mode list
        // again. Picking another mode hides the list.
        Run("click modes SetGameMode falling");
        Assert.Equal("none", GameParams.Instance.gameType);
        Assert.Equal("show", Animator("modes").trigger);
        Run("click modes SetGameMode nofalling");
        Assert.Equal("nofalling", GameParams.Instance.gameType);
        Assert.Equal("hide", Animator("modes").trigger);
        Assert.Equal("nofalling", modes.GetChild(1).gameObject.name);
    }

    [Fact]
    public void SoundSwitchIsSavedAndReadBack()
    {
        // Clearing prefs means the "Sound" key is absent before the switch.
        PlayerPrefs.DeleteAll();
        GameParams.Instance.sound = true;
        Program.Open("Menu");
        Run("click sound SwitchSound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal(0, AudioListener.volume);
        // Setting sound back on forces the reopened Menu to read the saved value from prefs.
        GameParams.Instance.sound = true;
        Program.Open("Menu");
        Assert.False(GameParams.Instance.sound);
        Assert.Equal("soundOff", GameObject.Find("sound").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void InfoPanelToggles()
    {
        Program.Open("Menu");
        Run("click info ShowInfo");
        Assert.True(Animator("info").bools["pause"]);
        Run("click info ShowInfo");
        Assert.False(Animator("info").bools["pause"]);
    }

    [Fact]
    public void SignInAtStartAndLeaderboardButtonSignsInBeforeShowing()
    {
        // Opening the Menu signs in without any click.
        Program.Open("Menu");
        Assert.True(Social.localUser.authenticated);
        Social.localUser.authenticated = false;
        // While signed out, the first click only signs in. The second click shows the leaderboard.
        Run("click leaderboard ShowLeaderBoard");
        Assert.True(Social.localUser.authenticated);
        Assert.DoesNotContain("Leaderboard shown", printed.ToString());
        Run("click leaderboard ShowLeaderBoard");
        Assert.Contains("Leaderboard shown", printed.ToString());
    }

    [Fact]
    public void PreloadedSceneSwitchesOnlyWhenLetGo()
    {
        Program.Open("Logo");
        // The later request for Game does not replace the pending Menu, and nothing switches until
        // goToScene.
        Run("click preloader loadScene Menu", "wait 1", "click preloader loadScene Game");
        Assert.Equal("Logo", Engine.scene);
        Run("click preloader goToScene");
        Assert.Equal("Menu", Engine.scene);

        Program.Open("Game");
        // moveTo also lands on the preloaded Menu.
        Run("click preloader loadScene Menu", "click moveTo moveTo Menu");
        Assert.Equal("Menu", Engine.scene);
    }

    [Fact]
    public void LogoPlaysItsSound()
    {
        Program.Open("Logo");
        Run("click logo playSound");
        Assert.True(GameObject.Find("logo").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void ButtonsScaleToScreenWidth()
    {
        Program.Open("Menu");
        Assert.Equal(Vector3.one * 2, GameObject.Find("sound").transform.localScale);
    }
}
