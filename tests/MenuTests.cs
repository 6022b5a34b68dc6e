/*
 * Checks the options menu, the no-ads purchase, the social and leaderboard buttons, the back key
 * and the debug and secret menus through TestGame clicks. Results are read from the screen text
 * and from what StandIn and SayKit record. Shown matches a substring against every SayKit.shown
 * entry, so one word finds an ad or popup by its kind. LoseAGame marks the tutorial done, starts a
 * game, forces a crash loss, waits for the no-thanks button and continues; the tests then look for
 * an interstitial.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class MenuTests
{
    static bool Shown(string what) => SayKit.shown.Any(s => s.Contains(what));

    static void LoseAGame()
    {
        Var.tutorialComplete = true;
        TestGame.Run("click GameUI.StartGame");
        The.gameLogic.GameOver(LoseType.Crash, GameOverType.Lose, false);
        TestGame.WaitFor(() => The.gameOver.noThanksWinCarButton.activeInHierarchy);
        TestGame.Run("click GameUI.ContinueGame", "wait 0.5");
    }

    [Fact]
    public void SoundAndVibrationToggles_ShowCheckmarks_AndAreKeptAcrossARestart()
    {
        TestGame.Fresh();
        // The save path is kept so the restart below reloads these toggles.
        string path = StandIn.persistentDataPath, screen = TestGame.Run("click GameUI.OpenOptionsMenu");
        Assert.Contains("SoundOn: SOUND ON", screen);
        Assert.True(The.optionsMenu.vibrationCheckmark.activeSelf);
        The.optionsMenu.ToggleVibration(); // its row is hidden: no taptic engine here
        // Turning sound off removes the SoundOn label from the screen.
        Assert.DoesNotContain("SoundOn", TestGame.Run("click OptionsMenu.ToggleSound"));
        Assert.False(The.optionsMenu.vibrationCheckmark.activeSelf);
        // Switching vibration off does not vibrate; switching it on after the restart vibrates
        // once.
        Assert.Equal(0, StandIn.vibrations);

        StandIn.Shutdown();
        TestGame.Fresh(path);
        // Both settings come back from the save: sound off and the checkmark off.
        Assert.False(Audio.enabled);
        Assert.DoesNotContain("SoundOn", TestGame.Run("click GameUI.OpenOptionsMenu"));
        Assert.False(The.optionsMenu.vibrationCheckmark.activeSelf);
        The.optionsMenu.ToggleVibration();
        Assert.True(The.optionsMenu.vibrationCheckmark.activeSelf);
        Assert.Equal(1, StandIn.vibrations);
    }

    [Fact]
    public void NoAds_DeclinedByTheStore_BuysNothing_AndRestoreRestoresNothing()
    {
        TestGame.Fresh();
        string screen = TestGame.Run("click GameUI.OpenOptionsMenu", "click OptionsMenu.NoAdsButton", "click OptionsMenu.RestorePurchasesButton");
        Assert.Contains("Store: purchase of remove_ads declined", StandIn.logLines);
        Assert.Contains("Store: no purchases to restore", StandIn.logLines);
        // Only the first screen line, the list of open screens, is compared, so the options menu
        // must be the only screen open.
        Assert.Equal("screens: OptionsMenu", screen.Split('\n')[0]);
        Assert.False(Var.isNoAdsPurchased());
        Assert.True(The.optionsMenu.removeAdsButton.interactable);

        TestGame.Run("click OptionsMenu.Back");
        LoseAGame();
        // Without the purchase, a lost game still shows an interstitial.
        Assert.True(Shown("interstitial"));
    }

    [Fact]
    public void NoAds_BoughtWhenTheStoreSucceeds_DisablesTheButton_HidesThePromo_AndShowsNoInterstitial()
    {
        TestGame.Fresh();
        TestGame.Run("click GameUI.OpenOptionsMenu");
        // The purchase is passed straight to ProcessPurchase with the no-ads product id, as a
        // store that succeeds would deliver it.
        The.purchaser.ProcessPurchase(new PurchaseEventArgs(new Product(Purchaser.noAdsProductId, ProductType.NonConsumable)));
        Assert.True(Var.isNoAdsPurchased());
        Assert.False(The.optionsMenu.removeAdsButton.interactable);

        TestGame.Run("click OptionsMenu.Back");
        Var.tutorialComplete = true;
        TestGame.Run("click GameUI.StartGame");
        The.gameLogic.GameOver(LoseType.Crash, GameOverType.Lose, false);
        // No promo appears on the game over screen once no-ads is bought.
        Assert.DoesNotContain("Promo", TestGame.Run("wait 1"));
        TestGame.Run("click GameUI.ContinueGame", "wait 0.5");
        Assert.False(Shown("interstitial"));
    }

    [Fact]
    public void Privacy_RevokesConsent()
    {
        TestGame.Fresh();
        TestGame.Run("click GameUI.OpenOptionsMenu", "click OptionsMenu.PrivacyButton");
        Assert.True(Shown("GDPR"));
    }

    [Fact]
    public void SocialButtons_OpenTheApp_ThenTheWebWhenNoAppOpened_WithTheBlockerMeanwhile()
    {
        TestGame.Fresh();
        foreach (var (button, app, web) in new[] { ("Facebook", Var.facebookAppLink, Var.facebookWebLink),
            ("Instagram", Var.instagramAppLink, Var.instagramWebLink), ("Twitter", Var.twitterAppLink, Var.twitterWebLink) })
        {
            // Cleared for each button so the list holds only that button's openings.
            StandIn.openedUrls.Clear();
            // The click shows the blocker and, at first, opens only the app address.
            Assert.Contains("BlockerText: Contacting social network...", TestGame.Run("click GameUI.OpenOptionsMenu", "click GameUI." + button + "Button"));
            Assert.Equal(new[] { app }, StandIn.openedUrls);
            Assert.Equal("screens: OptionsMenu", TestGame.Run("wait 3").Split('\n')[0]);
            // After three seconds without a pause, the web address follows and only the options
            // menu is open.
            Assert.Equal(new[] { app, web }, StandIn.openedUrls);
        }

        // the app opened: the game was paused meanwhile, so the web address stays shut
        StandIn.openedUrls.Clear();
        TestGame.Run("click GameUI.FacebookButton");
        // A pause stands for the app having opened, so no web address is opened after it.
        StandIn.SendApplicationPause(true);
        Assert.Equal("screens: OptionsMenu", TestGame.Run("wait 3").Split('\n')[0]);
        Assert.Equal(new[] { Var.facebookAppLink }, StandIn.openedUrls);
    }

    [Fact]
    public void Leaderboard_ShowsTheBestLevelBoard()
    {
        TestGame.Fresh();
        TestGame.Run("click GameUI.LeaderboardButtonClick");
        Assert.Contains("GooglePlayGames: leaderboard " + GPGSIds.leaderboard_best_level, StandIn.logLines);
    }

    [Fact]
    public void BackKeyOnTheMainMenu_AsksToExit_CancelReturns_ConfirmQuits()
    {
        TestGame.Fresh();
        // Escape on the main menu opens the exit dialog; Cancel closes it without quitting, and
        // Confirm requests the quit.
        Assert.StartsWith("screens: ExitFromGame\n", TestGame.Run("key Escape"));
        Assert.StartsWith("screens: MainMenu\n", TestGame.Run("click ExitFromGameController.Cancel"));
        Assert.False(StandIn.quitRequested);
        TestGame.Run("key Escape", "click ExitFromGameController.Confirm");
        Assert.True(StandIn.quitRequested);

        TestGame.Fresh();
        // On the options menu, Escape leaves the options menu as the only screen rather than
        // opening the exit dialog.
        Assert.StartsWith("screens: OptionsMenu\n", TestGame.Run("click GameUI.OpenOptionsMenu", "key Escape"));
    }

    [Fact]
    public void DebugMenu_TogglesControls_GivesStarsAndCars_SkipsLevels_AndClearsTheSave()
    {
        TestGame.Fresh();
        // Enabling the debug menu pauses time and shows the direction mode.
        string screen = TestGame.Run("click DebugMenu.Enable");
        Assert.Contains("Direction: Automatic direction", screen);
        Assert.Equal(0, Time.timeScale);
        // These four clicks switch to manual direction, turn holdToDrift off, give 10 stars and
        // unlock every car, which fills four slots.
        screen = TestGame.Run("click DebugMenu.ToggleControl", "click DebugMenu.ToggleDirection", "click DebugMenu.GiveStars", "click DebugMenu.GetAllCars");
        Assert.Contains("Direction: Manual direction", screen);
        Assert.False(Var.holdToDrift);
        Assert.Equal(10, Var.stars);
        Assert.Equal(The.gameLogic.playerCars.Length, Var.unlockedCars.Count);
        Assert.Equal(4, Var.selectedCars.Count);
        Assert.DoesNotContain("Direction", TestGame.Run("click DebugMenu.Disable"));
        Assert.Equal(1, Time.timeScale);

        TestGame.Run("click DebugMenu.Enable", "click DebugMenu.SkipLevel", "wait 0.5");
        Assert.Equal(2, Var.currentLevel);
        // ClearSave returns to level 1 with no stars and two unlocked cars.
        Assert.Contains("LevelNumber: 1", TestGame.Run("click DebugMenu.Enable", "click DebugMenu.ClearSave", "wait 0.5"));
        Assert.Equal(0, Var.stars);
        Assert.Equal(2, Var.unlockedCars.Count);
    }

    [Fact]
    public void SecretButton_ShowsTheVersionAfterEnoughClicks()
    {
        TestGame.Fresh();
        // Nine clicks show no version; the tenth shows the build number.
        for (int i = 0; i < 9; i++) Assert.DoesNotContain("Version", TestGame.Run("click SecretMenu.SecretButtonClick"));
        Assert.Contains("Build number:1", TestGame.Run("click SecretMenu.SecretButtonClick"));
    }
}
