/*
 * Plays the game end to end through a host that builds each level, accepts typed commands and
 * prints a text screen, and checks the state the game objects and PlayerPrefs are left in. Every
 * test starts from a freshly booted Home screen. Helpers advance simulated time in 60 fps frames,
 * send commands, and capture what the game prints to the console. ToGamePlay reaches GamePlay with
 * a chosen first piece by seeding Random before the level is built. PlayerPrefs, Time.timeScale,
 * Application.quit and MainGUI.Instance are static, so tests depend on the constructor to reset
 * them.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;
using Xunit;

// The engine's stand-in holds one level for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, played through the levels as the host builds them and the commands a player types.</summary>
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this setup runs before every test and leaves
    /// Home running for 0.1 s, which is 6 frames.
    /// </summary>
    public GameTests()
    {
        // Cleared before Boot so stored SoundOn, BestScore, Life or FBUserName values from an
        // earlier test cannot reach this test's levels.
        PlayerPrefs.DeleteAll();
        Host.Boot();
        Run(0.1f);
    }

    static void Run(float seconds)
    {
        // The frame count is rounded, so 0.15 s runs 9 frames, 0.05 s runs 3 frames, and 0 runs
        // none.
        for (int frame = 0; frame < Math.Round(seconds * 60); frame++) Application.RunFrame(1 / 60f);
    }

    static void Tap(string command, float then = 0.4f)
    {
        // Host.Command returns false for a command the current screen does not offer, and the
        // command text becomes the failure message; the wait afterwards lets tweens and level
        // loads finish.
        Assert.True(Host.Command(command), command);
        Run(then);
    }

    /// <summary>From Home into GamePlay, the first piece built ahead of the given kind (InstantiatStuff's case).</summary>
    static Controller ToGamePlay(int firstPiece = 1)
    {
        // Tries seeds 0, 1, 2 and so on until the first integer Range(1, 13) draw, which is
        // between 1 and 12, equals firstPiece.
        for (int seed = 0; ; seed++)
        {
            Random.seed = seed;
            if (Random.Range(1, 13) != firstPiece) continue;
            // Reseeding rewinds the generator, so the level's own first draw repeats the value
            // just found.
            Random.seed = seed;
            break;
        }
        // Home accepts "play" only after the banner is closed, as
        // HomeClosesTheBannerThenPlayLoadsGamePlay checks.
        Tap("close", 0.1f);
        Tap("play", 0.1f);
        return GameObject.Find("Player").GetComponent<Controller>();
    }

    /// <summary>Hops as a player reading the strip does: one step onto a stone or an animal, else two.</summary>
    static void HopSafely()
    {
        // Screen row 2 marks the player's column with 'P', and row 1 is read one column to the
        // right of it; an 'o' or an 'a' there means a single hop lands safely.
        string[] screen = Host.Screen().Split('\n');
        Tap("oa".Contains(screen[1][screen[2].IndexOf('P') + 1]) ? "one" : "two");
    }

    static string Printed(Action play)
    {
        // The previous writer is restored in finally, so a failing play still leaves later output
        // on the real console.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            play();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    [Fact]
    public void HomeShowsTheInterstitialOnceReadyAndKeepsTheFacebookName()
    {
        // The interstitial is reported ready at boot, is shown within Home's first second, and is
        // then no longer ready.
        Assert.True(AdMobAndroid.isInterstitalReady());
        Assert.Contains("[ad] interstitial", Printed(() => Run(1)));
        Assert.False(AdMobAndroid.isInterstitalReady());
        bool online = Application.internetReachability != NetworkReachability.NotReachable;
        // The stored name is the OS user name only when the network is reachable; otherwise it
        // stays empty.
        Assert.Equal(online ? Environment.UserName : "", PlayerPrefs.GetString("FBUserName"));
    }

    [Fact]
    public void HomeClosesTheBannerThenPlayLoadsGamePlay()
    {
        Assert.False(Host.Command("play"));
        Tap("close", 0.1f);
        Assert.Equal("Home: Menu [play]", Host.Screen());
        Tap("play", 0.1f);
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void TheBackKeyResumesTimeAndQuitsInBothLevels()
    {
        // Home's back key must set the quit flag; the flag persists, so it is cleared before the
        // GamePlay check.
        Time.timeScale = 0;
        Tap("esc", 0.05f);
        Assert.True(Application.quit);
        Application.quit = false;
        ToGamePlay();
        Tap("pause");
        Tap("esc", 0.05f);
        Assert.True(Application.quit);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void GamePlayBuildsAheadQueuesTheStartStonesAndTheEnemyChases()
    {
        // A nonzero score followed by GameOver makes "again" reload GamePlay, and the reload
        // prints the bottom banner.
        ToGamePlay().scoreCount = 1;
        MainGUI.Instance.GameOver();
        Assert.Contains("[ad] Banner at the bottom", Printed(() => Tap("again", 0.1f)));
        Controller player = GameObject.Find("Player").GetComponent<Controller>();
        Assert.NotEmpty(MainGUI.Instance.nameLeader);
        // Right after the load, six pieces are built and the enemy's queue starts with the two
        // start stones at -120 and 0.
        Assert.Equal(6, player.GetListCount());
        Assert.Equal(new float[] { -120, 0 }, player.enemyList.Take(2));
        // Counting the 0.1 s run by Tap, the enemy is still inactive 1.9 s after the reload and
        // active by 2.1 s; 1.1 s later it has consumed one queued step.
        Run(1.8f);
        Assert.False(player.mainEnemy.activeSelf);
        Run(0.2f);
        Assert.True(player.mainEnemy.activeSelf);
        int queued = player.enemyList.Count;
        Run(1.1f);
        Assert.Equal(queued - 1, player.enemyList.Count);
    }

    [Fact]
    public void AHopScrollsTheWorldWrapsTheBackgroundAndLocksInput()
    {
        Controller player = ToGamePlay();
        // Placed at -800 so that the hops carry this background past its wrap point and it comes
        // back at 790.
        player.BG[0].transform.localPosition = new Vector3(-800, 0);
        Tap("one", 0.15f);
        // Sent 0.15 s after "one", while that hop is still moving, so it is dropped: the parent is
        // only one 120 step along, and one more piece has been built.
        Tap("two", 0.3f);
        Assert.Equal(-120, player.parent.transform.localPosition.x);
        Assert.Equal(790, player.BG[0].transform.localPosition.x);
        Assert.Equal(7, player.GetListCount());
        Tap("two");
        // Once the first hop has finished, a two-step hop moves a further 240, from -120 to -360.
        Assert.Equal(-360, player.parent.transform.localPosition.x);
    }

    [Fact]
    public void PastSixHundredAHopAlsoDrivesTheEnemyUnlessAZoneSetItRunning()
    {
        Controller player = ToGamePlay();
        MainEnemy enemy = player.mainEnemy.GetComponent<MainEnemy>();
        // Waits for the enemy to become active, then hops until the world has scrolled past -600;
        // from there each hop also pops the front of the enemy's queue.
        Run(2.1f);
        while (player.parent.transform.localPosition.x >= -600) HopSafely();
        float front = player.enemyList[0];
        HopSafely();
        Assert.NotEqual(front, player.enemyList[0]);

        Vector3 at = player.mainEnemy.transform.localPosition;
        // An object of supportType[2] placed 60 left of the enemy sets it running on its own, so
        // the next hop leaves the queue untouched.
        NGUITools.AddChild(player.parent, player.supportType[2]).transform.localPosition = new Vector3(at.x - 60, -50);
        Run(0.05f);
        Assert.True(enemy.isMainEnemyStart);
        front = player.enemyList[0];
        // A wait of 0 runs no frames, so the queue is compared straight after the command.
        Tap("one", 0);
        Assert.Equal(front, player.enemyList[0]);

        at = player.mainEnemy.transform.localPosition;
        // supportType[10] placed the same way stops the enemy's own run again.
        NGUITools.AddChild(player.parent, player.supportType[10]).transform.localPosition = new Vector3(at.x - 60, -50);
        Run(0.05f);
        Assert.False(enemy.isMainEnemyStart);
    }

    [Fact]
    public void LandingOnAScorePieceAddsOnePointPerHop()
    {
        // With piece kind 1 first, one hop earns exactly one point within 1.2 s, and the label
        // shows it.
        Controller player = ToGamePlay(1);
        Tap("one", 1.2f);
        Assert.Equal(1, player.scoreCount);
        Assert.Contains("ScoreLabel=1", Host.Screen());
    }

    [Theory]
    [InlineData(5, "two", true)]
    [InlineData(10, "one", false)]
    public void AGapOrBrokenWoodEndsTheGame(int firstPiece, string hop, bool wave)
    {
        Controller player = ToGamePlay(firstPiece);
        Tap(hop, 1.1f);
        Assert.True(player.gameOverScreen.activeSelf);
        Assert.DoesNotContain("[one]", Host.Screen());
        Assert.Equal(wave, player.parent.GetComponentsInChildren<UI2DSpriteAnimation>().Any(a => a.tag == "Wawe" && a.enabled));
    }

    [Fact]
    public void ASleepingAnimalWakesOnlyAfterMoreThanASecond()
    {
        // Piece kind 2 leaves the player alive at 1.25 s; within the next 0.5 s exactly one "bite"
        // is printed and the game is over.
        Controller player = ToGamePlay(2);
        Tap("one", 1.25f);
        Assert.False(player.gameOverScreen.activeSelf);
        Assert.Single(Regex.Matches(Printed(() => Run(0.5f)), "bite"));
        Assert.True(player.gameOverScreen.activeSelf);
    }

    [Fact]
    public void TheEnemyCatchesAPlayerWhoStandsStill()
    {
        Controller player = ToGamePlay();
        // Six seconds without a hop let the enemy reach the player: the player is deactivated, the
        // game over screen is shown and time stops.
        Run(6);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(player.gameOverScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void GameOverShowsScoreBestAndTheMedalOfTheScore()
    {
        Controller player = ToGamePlay();
        // Scores 100, 101 and 201 give bronze, silver and gold, so the limits fall at 100 and 200.
        // Best ends at 201 because each GameOver keeps the higher score.
        foreach (var (score, medal) in new[] { (100, "bronzemedal"), (101, "silvermedal"), (201, "goldmedal") })
        {
            player.scoreCount = score;
            MainGUI.Instance.GameOver();
            Assert.Equal(medal, MainGUI.Instance.madle.spriteName);
        }
        Assert.Contains("GameOverScreen YourScore=201 Best=201 Medal=goldmedal", Host.Screen());
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void OnlyANewBestIsKeptAndSentToTheLeaderboard()
    {
        Controller player = ToGamePlay();
        MainGUI gui = MainGUI.Instance;
        PlayerPrefs.SetString("FBUserName", "best keeper");
        PlayerPrefs.SetInt("BestScore", 10);
        // A score of 7 under the stored 10 changes neither the best nor the leaderboard. A score
        // of 12 replaces the best and is listed under the stored name.
        player.scoreCount = 7;
        gui.GameOver();
        Assert.Equal(10, PlayerPrefs.GetInt("BestScore"));
        Assert.DoesNotContain("best keeper", gui.nameLeader);
        player.scoreCount = 12;
        gui.GameOver();
        Assert.Equal(12, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(12, gui.scoreLeader[gui.nameLeader.IndexOf("best keeper")]);
    }

    [Fact]
    public void AStoredLifeIsSpentAtGameOver()
    {
        ToGamePlay();
        // A stored Life of 2 drops to 1 at game over, and btnInGame[5] is shown.
        PlayerPrefs.SetInt("Life", 2);
        MainGUI.Instance.GameOver();
        Assert.Equal(1, PlayerPrefs.GetInt("Life"));
        Assert.True(MainGUI.Instance.btnInGame[5].activeSelf);
    }

    [Fact]
    public void OnlyTheFirstShareAddsTwentyPointsAndEveryShareOpensTheFeed()
    {
        Controller player = ToGamePlay();
        // 85 plus the 20 from the first share gives 105, which also becomes the best. The second
        // share adds nothing but still publishes, so both posts carry Score 105.
        player.scoreCount = 85;
        MainGUI.Instance.GameOver();
        string printed = Printed(() =>
        {
            Tap("share");
            Tap("share");
        });
        Assert.Equal(105, player.scoreCount);
        Assert.Equal(105, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(2, Regex.Matches(printed, @"\[facebook stream.publish\].* Score 105").Count);
    }

    [Fact]
    public void TheLeaderboardShowsLoadingWhileEmptyThenARowPerPlayerAndGoesBack()
    {
        Controller player = ToGamePlay();
        MainGUI gui = MainGUI.Instance;
        gui.GameOver();
        // Emptying both lists makes the board show Loading instead of rows.
        gui.nameLeader.Clear();
        gui.scoreLeader.Clear();
        Tap("board");
        Assert.Contains("LeaderBoardScreen [back] Loading ScrollView Grid", Host.Screen());
        Tap("back");
        // With an empty Facebook name, the row is named from the device name followed by the
        // device model.
        PlayerPrefs.SetString("FBUserName", "");
        player.scoreCount = 3;
        gui.GameOver();
        Tap("board");
        Assert.Contains("Row(Clone) Name=" + SystemInfo.deviceName + SystemInfo.deviceModel + " Score=", Host.Screen());
        Tap("back");
        Tap("board");
        // Index 0 is the grid's own transform, so this reads the first row, which sits at y 0
        // again after the board is reopened.
        Assert.Equal(0, gui.gridLeaderBoard.GetComponentsInChildren<Transform>()[1].localPosition.y);
        Tap("back");
        Assert.True(gui.gameOverScreen.activeSelf);
        Assert.False(gui.LeaderBoardScreen.activeSelf);
    }

    [Fact]
    public void PauseStopsTimeAndResumeGoesOn()
    {
        ToGamePlay();
        Tap("pause");
        Assert.Equal(0, Time.timeScale);
        // While paused, hop commands are refused; they are accepted again after resume.
        Assert.False(Host.Command("one"));
        Tap("resume");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Host.Command("one"));
    }

    [Fact]
    public void SoundSwitchesOffAndOnAndSwapsItsButtons()
    {
        ToGamePlay();
        MainGUI gui = MainGUI.Instance;
        // The first press stores SoundOn as 1, shows btnInGame[2] instead of [3] and stops the "♪"
        // print on a hop. The second press stores 0 and sets every volume back to 1.
        Tap("sound");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
        Assert.True(gui.btnInGame[2].activeSelf && !gui.btnInGame[3].activeSelf);
        Assert.DoesNotContain("♪", Printed(() => Tap("one")));
        Tap("sound");
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
        Assert.All(gui.sounds, s => Assert.Equal(1, s.volume));
    }

    [Fact]
    public void TheStoredSoundSettingIsAppliedWhenTheLevelStarts()
    {
        // Stored before the level loads, SoundOn 1 mutes every sound and shows the same button at
        // start.
        PlayerPrefs.SetInt("SoundOn", 1);
        ToGamePlay();
        Assert.All(MainGUI.Instance.sounds, s => Assert.Equal(0, s.volume));
        Assert.True(MainGUI.Instance.btnInGame[2].activeSelf);
    }

    [Fact]
    public void PlayAgainReloadsTheLevelFromGameOverAndFromPause()
    {
        // "again" from game over and "restart" from pause each load a new Controller with time
        // running at 1.
        Controller first = ToGamePlay();
        MainGUI.Instance.GameOver();
        Tap("again", 0.1f);
        Controller second = GameObject.Find("Player").GetComponent<Controller>();
        Assert.NotSame(first, second);
        Assert.Equal(1, Time.timeScale);
        Tap("pause");
        Tap("restart", 0.1f);
        Assert.NotSame(second, GameObject.Find("Player").GetComponent<Controller>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TheDestroyerRemovesPiecesThatScrollOffAndSparesBase()
    {
        Controller player = ToGamePlay();
        Run(2.1f);
        while (player.parent.transform.localPosition.x > -1200) HopSafely();
        Assert.DoesNotContain(player.startStone[0].transform, player.parent.GetComponentsInChildren<Transform>());
        Assert.NotNull(GameObject.Find("Base"));
    }

    [Fact]
    public void EachKindOfPieceIsCountedFillsItsCellsAndQueuesItsSteps()
    {
        for (int kind = 1; kind <= 12; kind++)
        {
            // Each kind reboots to Home, because ToGamePlay starts from Home's banner.
            Host.Boot();
            Run(0.1f);
            Controller player = ToGamePlay(kind);
            Assert.Equal(6, player.GetListCount());
            var cells = player.parent.GetComponentsInChildren<BoxCollider2D>().Where(c => c.tag == "Score" || c.tag == "Empty")
                .Select(c => (c.tag, x: c.transform.position.x - player.parent.transform.position.x)).OrderBy(c => c.x).ToList();
            // Score and Empty cells sit 120 apart from -120 relative to the world, so four cells
            // lie at -120, 0, 120 and 240. pos is the next free slot, and the enemy queues exactly
            // the Score cells in order.
            Assert.Equal(Enumerable.Range(-1, cells.Count).Select(i => i * 120f), cells.Select(c => c.x));
            Assert.Equal(player.pos, cells.Last().x + 120);
            Assert.Equal(cells.Where(c => c.tag == "Score").Select(c => c.x), player.enemyList);
        }
    }

    [Fact]
    public void TheEnemysHopAnimationStopsWhenItsTweenEnds()
    {
        Controller player = ToGamePlay();
        // The hop animation on mainEnemy[1] is still running at 3 s and has stopped by 3.5 s, when
        // its tween has ended.
        UI2DSpriteAnimation hop = player.mainEnemy.GetComponent<MainEnemy>().mainEnemy[1].GetComponent<UI2DSpriteAnimation>();
        Run(3);
        Assert.True(hop.enabled);
        Run(0.5f);
        Assert.False(hop.enabled);
    }
}
