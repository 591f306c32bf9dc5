/*
 * Plays the game itself through Host.Play with a fixed random seed, so enemy spawns repeat and the
 * tests can check them by position. The helpers read one show's printed scene: Enemies picks out
 * the enemy lines, EnemyXs their x coordinates and Points the score. Defend builds rounds of
 * turning left and right, with a show after each round. As in the menu tests, output printed after
 * the n-th show belongs to part n, so each check uses the part that follows the commands it is
 * about.
 */
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>Play, typed into the example host; the rolls repeat from run to run.</summary>
public class PlayTests {
    const string Play = "click [UI] Main Menu/PlayButton";
    /// <summary>
    /// Clicked once this opens the pause screen; clicked again it closes it and play resumes.
    /// </summary>
    const string Pause = "click [UI] Pause/SettingsButton";

    static string[] Enemies(string shown) { return shown.Split('\n').Where(l => l.StartsWith("enemy ")).ToArray(); }

    /// <summary>
    /// Takes the text between the first '(' and the next ',' of each enemy line, the x in "(x, y)".
    /// It is parsed with the invariant culture so the '.' decimal point works under any locale.
    /// </summary>
    static float[] EnemyXs(string shown) {
        return Enemies(shown).Select(l => float.Parse(l.Split('(', ',')[1], CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Reads the number between `Points "` and the next quote; "PointsText" does not match because
    /// the quote must follow a space.
    /// </summary>
    static int Points(string shown) { return int.Parse(shown.Split("Points \"")[1].Split('"')[0]); }

    /// <summary>
    /// Each round holds left 0.4 s, right 0.4 s, then shows, so n rounds add n parts. Repeat reuses
    /// one array, and SelectMany flattens it.
    /// </summary>
    static string[] Defend(int rounds) {
        return Enumerable.Repeat(new[] { "hold left 0.4", "hold right 0.4", "show" }, rounds).SelectMany(c => c).ToArray();
    }

    [Fact]
    public void PlayFlashesShowsTheStage1BannerBlocksInputThenSpawnsEnemies() {
        // Part 1 is taken at 0.3 s, during the flash. Part 2 is at 1.0 s, during the stage banner
        // with no enemies yet. The half-second right hold after it fires no beam, and 1.5 s later
        // enemies have appeared.
        string[] run = Host.Play(Host.Prefs(), Play, "wait 0.3", "show", "wait 0.7", "show", "hold right 0.5", "wait 1.5", "show");
        foreach (string printed in new[] { "ad: interstitial", "sound: game_start", "sound: game_music" })
            Assert.Contains(printed, run[0]);
        Assert.Contains("Flash alpha 0.75", run[1]);
        Assert.DoesNotContain("[UI] Main Menu", run[2]);
        Assert.Contains("[UI] Pause", run[2]);
        Assert.Contains("Stage \"STAGE 1\"\n", run[2]);
        Assert.Contains("sound: anato", run[1]);
        Assert.Empty(Enemies(run[2]));
        Assert.DoesNotContain("sound: blast", run[2]);
        Assert.NotEmpty(Enemies(run[3]));
        // All enemies present at that point lie outside x = ±8.
        Assert.All(EnemyXs(run[3]), x => Assert.True(x > 8 || x < -8));
    }

    [Fact]
    public void ATapTurnsThePlayerAndAHoldFiresTheBeamThatKillsOnThatSide() {
        // After the 0.1 s left tap the player faces left with the beam off.
        string[] run = Host.Play(Host.Prefs(), Play, "wait 3", "hold left 0.1", "show", "hold right 4", "show");
        Assert.Contains("facing left, beam off", run[1]);
        // Part 1 also holds the later right hold and its blast, so only the text before "beam off"
        // is checked.
        Assert.DoesNotContain("sound: blast", run[0] + run[1].Split("beam off")[0]);
        Assert.Equal(0, Points(run[1]));
        // An enemy on the right is alive before the beam. After 4 s of firing right, points are
        // scored and only enemies on the left remain.
        Assert.Contains(EnemyXs(run[1]), x => x > 0);
        Assert.Contains("sound: blast\nsound stopped: blast", run[1]);
        Assert.Contains("player Skins/0 at (0.0, 0.0) facing right, beam off", run[2]);
        Assert.True(Points(run[2]) > 0);
        Assert.All(EnemyXs(run[2]), x => Assert.True(x < 0));
        Assert.NotEmpty(Enemies(run[2]));
    }

    [Fact]
    public void PauseFreezesTheGameResumesAndLeavesForTheMenu() {
        string[] run = Host.Play(Host.Prefs(), Play, "wait 3", Pause, "show", "wait 2", "show", Pause, "wait 1", "show",
            Pause, "click [UI] Settings/MainMenuButton", "show", "wait 5", "show");
        // The pause screen reuses Settings with the PAUSE title and a MainMenuButton, and time
        // stops: two seconds change no enemy line.
        Assert.Contains("[UI] Settings\n  Title \"PAUSE\"\n  Sound sound_on\n  MainMenuButton\n", run[1]);
        Assert.Contains("time scale 0", run[1]);
        Assert.Equal(Enemies(run[1]), Enemies(run[2]));
        Assert.NotEqual(Enemies(run[2]), Enemies(run[3]));
        Assert.Contains("time scale 1", run[3]);
        Assert.DoesNotContain("[UI] Settings", run[3]);
        // Leaving for the menu restores time scale 1, and the enemy lines stay the same over 5 s.
        Assert.Contains("[UI] Main Menu", run[4]);
        Assert.DoesNotContain("[UI] Pause", run[4]);
        Assert.Contains("time scale 1", run[4]);
        Assert.Equal(Enemies(run[4]), Enemies(run[5]));
    }

    [Fact]
    public void AClearedStageStartsTheNextAndANewBestIsSaved() {
        string prefs = Host.Prefs();
        // 8 and then 24 rounds make 32 shows, so run[8] is the eighth round and run[32] the last;
        // HP is still 300 in both.
        string[] run = Host.Play(prefs, new[] { Play, "wait 2" }.Concat(Defend(8)).Concat(Defend(24)).ToArray());
        Assert.Contains("HP 300, stage 1", run[8]);
        Assert.Contains("HP 300, stage 2", run[32]);
        Assert.Contains("Stage \"STAGE 2\"", run[32]);
        // Restarting with the same prefs file shows the saved best of stage 2.
        string[] restarted = Host.Play(prefs, "show");
        Assert.Contains("HighStage \"Hi Stage: 2\"", restarted[1]);
    }

    [Fact]
    public void EachHitDarkensAHeartIconAndAHeartPickedUpRestoresIt() {
        // Seven idle seconds cost one hit, taking HP from 300 to 200, before ten rounds of
        // defending.
        string[] run = Host.Play(Host.Prefs(), new[] { Play, "wait 7", "show" }.Concat(Defend(10)).ToArray());
        Assert.Contains("HP 200", run[1]);
        // The hit dims the HP2 icon to alpha 0.51 with a black tint, while HP1 stays plain.
        Assert.Contains("HP1 hp\n  HP2 hp alpha 0.51 tint 0,0,0\n", run[1]);
        Assert.Contains(run, shown => shown.Contains("\nheart heart at"));
        // Some round shows a heart to pick up, and by the last round HP is back to 300 with no
        // dimmed icon.
        Assert.Contains("HP 300", run.Last());
        Assert.DoesNotContain("alpha 0.51", run.Last());
    }

    [Fact]
    public void DeathShowsGameOverRestartBeginsStage1AndContinueGoesOn() {
        // 10.2 idle seconds kill the player. Restart is followed by 1.1 s, then 10.5 idle seconds
        // bring a second death, and Continue is followed by 0.5 s.
        string[] run = Host.Play(Host.Prefs(), Play, "wait 10.2", "show", "click [UI] GameOver/FrameRestart", "wait 1.1", "show",
            "wait 10.5", "show", "click [UI] GameOver/Continue", "wait 0.5", "show");
        Assert.Contains("sound: player_dead\n", run[0]);
        Assert.Contains("sound: player_dead2", run[0]);
        // At HP 0 the GameOver screen offers Continue and Restart, and the HP0 icon is dimmed too.
        Assert.Contains("[UI] GameOver\n  Continue\n  FrameRestart\n    Text \"RESTART\"\n", run[1]);
        Assert.Contains("HP0 hp alpha 0.51", run[1]);
        Assert.Contains("HP 0, stage 1", run[1]);
        // Restart clears every enemy, and the last run's spawning stops: the new one waits 1.2 s.
        Assert.Contains("ad: interstitial", run[1]);
        Assert.Contains("sound: anato", run[1]);
        Assert.Contains("HP 300, stage 1", run[2]);
        Assert.DoesNotContain("[UI] GameOver", run[2]);
        Assert.Empty(Enemies(run[2]));
        // Continue kills the enemies on screen for their reward and goes on at full HP.
        Assert.Contains("[UI] GameOver", run[3]);
        // Before Continue some enemy is on screen, inside ±8. After it, points have been earned
        // and any enemy left is outside ±8.
        Assert.Contains(EnemyXs(run[3]), x => x > -8 && x < 8);
        Assert.Contains("ad: rewarded video", run[3]);
        Assert.Contains("HP 300, stage 1", run[4]);
        Assert.DoesNotContain("[UI] GameOver", run[4]);
        Assert.True(Points(run[4]) > 0);
        Assert.All(EnemyXs(run[4]), x => Assert.True(x > 8 || x < -8));
    }
}
