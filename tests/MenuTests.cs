/*
 * Drives the main menu through Host.Play, each test starting from a PlayerPrefs file built by
 * Host.Prefs and checking the printed parts that Host.Play splits off at every show. Part 0 holds
 * what was printed before the first show. Anything a command prints after the n-th show lands in
 * part n, so a sound or ad from a click typed after that show is looked for there. Tests that
 * reuse one prefs file across two runs check what the first run saved.
 */
using Xunit;

/// <summary>The menu, typed into the example host.</summary>
public class MenuTests {
    /// <summary>
    /// Prefix for clicks on main menu buttons; the button's name is appended to it.
    /// </summary>
    const string Menu = "click [UI] Main Menu/";

    [Fact]
    public void StartShowsTheMenuWithSavedProgressAndPlaysMenuMusic() {
        string[] run = Host.Play(Host.Prefs("Points=500", "HighStage=3", "SkinEnabled1=1", "CurrentSkin=1", "LocationEnabled2=1", "CurrentBG=2"), "show");
        Assert.Contains("sound: menu_music", run[0]);
        foreach (string shown in new[] { "[UI] Main Menu", "PointsText \"500\"", "HighStage \"Hi Stage: 3\"", "CurrentSkin Skins/1", "BG BG/2\n", "PlayButton" })
            Assert.Contains(shown, run[1]);
        foreach (string hidden in new[] { "[UI] Settings", "[UI] Pause", "[UI] GameOver", "[UI] Sure", "[UI] Loading", "SkinLock", "LocLock" })
            Assert.DoesNotContain(hidden, run[1]);

        // With HighStage=1 the high stage line is not shown at all.
        string[] below2 = Host.Play(Host.Prefs("HighStage=1"), "show");
        Assert.DoesNotContain("HighStage", below2[1]);
    }

    [Fact]
    public void SkinArrowsWrapShowLocksAndIgnoreAPressDuringTheSlide() {
        // The second LeftButton has no wait before it, so it arrives while the first slide is
        // still running and is ignored. The one accepted step left from skin 0 wraps to 4, and
        // RightButton then wraps 4 back to 0.
        string[] run = Host.Play(Host.Prefs(), Menu + "LeftButton", Menu + "LeftButton", "wait 1", "show", Menu + "RightButton", "wait 1", "show");
        Assert.Contains("CurrentSkin Skins/4", run[1]);
        Assert.Contains("SkinCostShadow \"100000\"\n    Cost \"100000\"", run[1]);
        Assert.Contains("SkinLock", run[1]);
        Assert.DoesNotContain("PlayButton", run[1]);
        // Split yields one more piece than there are matches, so Length - 1 counts the ad lines;
        // exactly one is expected before the first show.
        Assert.Equal(1, run[0].Split("ad: other app").Length - 1);
        Assert.Contains("CurrentSkin Skins/0", run[2]);
        Assert.Contains("PlayButton", run[2]);
        Assert.DoesNotContain("SkinLock", run[2]);
    }

    [Fact]
    public void BackgroundArrowsWrapAndDimLockedOnes() {
        // One step left from background 0 wraps to BG/3, which is locked and drawn dimmed; one
        // step right wraps back to 0.
        string[] run = Host.Play(Host.Prefs(), Menu + "LeftButtonLoc", "wait 1", "show", Menu + "RightButtonLoc", "wait 1", "show");
        Assert.Contains("BG(Clone) BG/3 tint 90,90,90", run[1]);
        Assert.Contains("LocCostShadow \"100000\"", run[1]);
        Assert.Contains("LocLock", run[1]);
        Assert.DoesNotContain("PlayButton", run[1]);
        // Assert.Single with a predicate needs exactly one matching line, so the background shown
        // before is not left beside the new one, whose name gains one "(Clone)" per switch.
        Assert.Single(run[2].Split('\n'), line => line.Contains(" BG/"));
        Assert.Contains("BG(Clone)(Clone) BG/0\n", run[2]);
        Assert.Contains("PlayButton", run[2]);
    }

    [Fact]
    public void BuyingNeedsEnoughPointsAndUnlocksTheItemShown() {
        // With 15000 points skin 2 cannot be bought. After stepping back, skin 1 is bought and the
        // balance drops to 5000, so skin 1 costs 10000.
        string[] run = Host.Play(Host.Prefs("Points=15000"), Menu + "RightButton", "wait 1", Menu + "RightButton", "wait 1",
            Menu + "SkinLock", "show", "wait 1.1", "show", Menu + "LeftButton", "wait 1", Menu + "SkinLock", "show");
        Assert.Contains("sound: not_enough_coins", run[0]);
        Assert.Contains("ErrorText \"NOT ENOUGH POINTS\"\n", run[1]);
        // After 1.1 s the error text has faded to alpha 0.00, and the skin is still locked.
        Assert.Contains("ErrorText \"NOT ENOUGH POINTS\" alpha 0.00", run[2]);
        Assert.Contains("PointsText \"15000\"", run[2]);
        Assert.Contains("SkinLock", run[2]);
        // The buying click comes after the second show, so its unlock sound is in part 2.
        Assert.Contains("sound: unlock", run[2]);
        Assert.Contains("PointsText \"5000\"", run[3]);
        Assert.DoesNotContain("SkinLock", run[3]);
        Assert.Contains("PlayButton", run[3]);
    }

    [Fact]
    public void SoundSwitchesOffAndOnAndStaysOffAfterARestart() {
        // One prefs file serves both runs, so the second run starts from what the first one saved.
        string prefs = Host.Prefs();
        string[] off = Host.Play(prefs, Menu + "SettingsButton", "click [UI] Settings/Sound", "show");
        Assert.Contains("Sound sound_off", off[1]);
        Assert.Contains("volume 0", off[1]);

        string[] restarted = Host.Play(prefs, "show", Menu + "SettingsButton", "click [UI] Settings/Sound", "show");
        // The menu music starts muted because the first run left sound off.
        Assert.Contains("sound: menu_music (muted)", restarted[0]);
        Assert.Contains("volume 0", restarted[1]);
        Assert.Contains("Sound sound_on", restarted[2]);
        Assert.Contains("volume 1", restarted[2]);
    }

    [Fact]
    public void SettingsOpenFromTheMenuAndClose() {
        string[] run = Host.Play(Host.Prefs(), Menu + "SettingsButton", "show", "click [UI] Settings/CloseSettings", "show");
        Assert.Contains("[UI] Settings\n  Title \"SETTINGS\"", run[1]);
        Assert.Contains("CloseSettings", run[1]);
        // Opened from the menu, Settings has no MainMenuButton, unlike the pause version.
        Assert.DoesNotContain("MainMenuButton", run[1]);
        Assert.DoesNotContain("[UI] Settings", run[2]);
    }

    [Fact]
    public void LinksOpenTheirAddresses() {
        // No show is typed, so all output is part 0.
        string[] run = Host.Play(Host.Prefs(), Menu + "PrivacyButton", Menu + "RateButton", Menu + "MoreButton");
        Assert.Contains("open: https://privacy.example/privacy-policy", run[0]);
        Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.arcade", run[0]);
        Assert.Contains("open: https://play.google.com/store/apps/developer?id=example_studio", run[0]);
    }

    [Fact]
    public void GiftDialogClosesOnNoAndPlaysARewardedVideoOnYes() {
        // The No click follows the first show, so part 1 ends before it. The Yes click follows the
        // second show, so its rewarded video is printed in part 2.
        string[] run = Host.Play(Host.Prefs(), Menu + "GiftButton", "show", "click [UI] Sure/No", "show",
            Menu + "GiftButton", "click [UI] Sure/Yes", "show");
        Assert.Contains("[UI] Sure", run[1]);
        Assert.DoesNotContain("ad: rewarded video", run[1]);
        Assert.DoesNotContain("[UI] Sure", run[2]);
        Assert.Contains("ad: rewarded video", run[2]);
        Assert.DoesNotContain("[UI] Sure", run[3]);
    }

    [Fact]
    public void ProgressSurvivesARestart() {
        string prefs = Host.Prefs("Points=100000", "HighStage=4");
        // Buying skin 1 (10000) and background 1 leaves 70000 of 100000, so that background costs
        // 20000; switching sound off is saved as well.
        Host.Play(prefs, Menu + "RightButton", "wait 1", Menu + "SkinLock", Menu + "RightButtonLoc", "wait 1", Menu + "LocLock",
            Menu + "SettingsButton", "click [UI] Settings/Sound");
        string[] run = Host.Play(prefs, "show");
        foreach (string shown in new[] { "PointsText \"70000\"", "CurrentSkin Skins/1", "BG BG/1\n", "PlayButton", "Hi Stage: 4", "volume 0" })
            Assert.Contains(shown, run[1]);
    }
}
