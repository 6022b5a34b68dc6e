// Losing, reviving, the game over screen and the next level, through the scene of the start; then the rule that
// offers a revive.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a game through PlayTests.Play, directly or inside Crash.
/// </summary>
public class GameOverTests
{
    // A game at that level that crashes on a parked car with that money and cars left.
    static string Crash(int level, int score, int carsLeft)
    {
        PlayTests.Play(level);
        Var.score = score;
        GameLogic.parkingsLeft = carsLeft;
        // Parking onto a spot already taken makes the crash, and the wait, with a limit of 2, runs
        // until the state leaves InGame.
        PlayTests.Park(s => s.parked);
        TestGame.WaitFor(() => GameLogic.gameState != GameState.InGame, 2);
        return Game.Screen();
    }

    [Fact]
    public void ACrashWithinTheReviveRule_ReviveBtnGivesMoreCarsAfterTapToContinue_OnceAGame()
    {
        // Level 2 with $100 and 3 cars left falls within the revive rule, so the crash offers +3
        // cars through the crash button holder.
        string screen = Crash(2, 100, 3);
        Assert.Equal(GameState.Revive, GameLogic.gameState);
        Assert.Contains("screens: GameOver", screen);
        Assert.Contains("CONTINUE?", screen);
        Assert.Contains("ContinueCircleLabel: +3", screen);
        Assert.True(The.gameOver.reviveAdButtonHolder.activeSelf && !The.gameOver.extraReviveAdButtonHolder.activeSelf);

        screen = TestGame.Run("click GameOver.ReviveBtn");
        Assert.Contains("rewarded ad_rewarded_continue", SayKit.shown);
        Assert.Contains("screens: InGame", screen);
        Assert.Contains("TAP TO CONTINUE", screen);
        // The 3 cars left plus the +3 offered give 6.
        Assert.Contains("CarsLeft: 6", screen);
        screen = TestGame.Run("click GameUI.ContinueRevive", "wait 1");
        Assert.DoesNotContain("TAP TO CONTINUE", screen);
        // After TAP TO CONTINUE the car starts again from x 0 at speed 10.
        Assert.Contains("x 0.00, speed 10.0, Driving, cars left 6", screen);

        // A second crash in the same game must end it, because the revive is counted once a game.
        PlayTests.Park(s => s.parked);
        TestGame.WaitFor(() => GameLogic.gameState != GameState.InGame, 2);
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
    }

    [Fact]
    public void NoCarsLeftWithinTheReviveRule_ExtraParkingsBtnGivesTheExtraCars()
    {
        PlayTests.Play(2);
        Var.score = 100;
        GameLogic.parkingsLeft = 1;
        // With one car left, parking it on a free spot uses the last car. The loss is NoCarsLeft,
        // which offers +8 cars through the other button holder.
        PlayTests.Park(s => s.IsFree, 0.6f);
        Assert.Equal((GameState.Revive, LoseType.NoCarsLeft), (GameLogic.gameState, GameLogic.loseType));
        Assert.Contains("ContinueCircleLabel: +8", Game.Screen());
        Assert.True(The.gameOver.extraReviveAdButtonHolder.activeSelf && !The.gameOver.reviveAdButtonHolder.activeSelf);

        string screen = TestGame.Run("click GameOver.ExtraParkingsBtn", "click GameUI.ContinueRevive", "wait 1");
        Assert.Contains("rewarded ad_rewarded_extrapark", SayKit.shown);
        // With the last car used, 8 are left after the revive.
        Assert.Contains("Driving, cars left 8", screen);
    }

    [Theory]
    [InlineData("click GameOver.CancelRevive")]
    [InlineData("wait 9")] // the countdown runs out
    public void CancellingTheReviveEndsTheGame_AndKeepsTheBestScore(string command)
    {
        Crash(2, 100, 3);
        // After 8 s the offer still stands, so the countdown needs longer than that to run out.
        Assert.DoesNotContain("GAME OVER", TestGame.Run("wait 8"));
        string screen = TestGame.Run(command);
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        Assert.Contains("GAME OVER", screen);
        Assert.DoesNotContain("CONTINUE?", screen);

        Assert.Contains("BestScore: BEST: $100", TestGame.Run("click GameUI.ContinueGame", "wait 0.1"));
        // After shutdown, a fresh start on the same data path must still show the best score, so
        // it was saved.
        StandIn.Shutdown();
        Assert.Contains("BestScore: BEST: $100", TestGame.Fresh(StandIn.persistentDataPath));
    }

    [Fact]
    public void AReviveTheAdDidNotPayFor_EndsTheGameOnce()
    {
        Crash(2, 100, 3);
        // An ad that did not pay ends the game at once.
        Assert.Contains("GAME OVER", TestGame.Run("click GameOver.Continue false"));
        // Steps through 10 s one fixed step at a time, so any pop of the level plate is caught on
        // the frame it happens.
        for (float t = 0; t < 10; t += StandIn.fixedStep)
        {
            StandIn.Step();
            Assert.Equal(Vector3.one, The.gameOver.levelPlateHolder.localScale); // the countdown running out pops nothing in again
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)] // no-ads bought: no interstitial
    public void ALossOutsideTheRule_CountsTheMoneyUp_ContinueGameCountsTheLossAndReturnsToTheMainMenu(bool noAds)
    {
        // Level 1 with $20 and 5 cars is outside the rule, so the game ends without an offer.
        string screen = Crash(1, 20, 5);
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        Assert.Contains("ScoreNumber: $0", screen);
        screen = TestGame.Run("wait 2");
        // Within 2 s the money counts up from $0 to 20 of the goal 100, and the bar fills to 20 /
        // 100 = 0.2.
        Assert.Contains("ScoreNumber: $ 20/100", screen);
        Assert.Equal(0.2f, The.gameOver.scoreBar.fill.fillAmount, 0.01f);

        if (noAds) Var.PurchaseNoAds();
        screen = TestGame.Run("click GameUI.ContinueGame", "wait 0.1");
        Assert.Contains("screens: MainMenu", screen);
        Assert.Contains("LevelNumber: 1", screen);
        Assert.Equal(1, Var.lossCount);
        // The game_over interstitial shows only when no-ads was not bought.
        Assert.Equal(!noAds, SayKit.shown.Contains("interstitial game_over"));
    }

    [Fact]
    public void AWin_StarsFlyToTheLuckyWheelButton_TheNextLevelHasAHigherGoal()
    {
        PlayTests.Play();
        Var.score = 100;
        GameLogic.parkingsLeft = 1;
        // Parking the last car on a free spot wins the level. The best score of 120 means the
        // parking added $20 to the $100.
        PlayTests.Park(s => s.IsFree, 0.6f);
        string screen = TestGame.Run("wait 2", "wait 3");
        Assert.Contains("screens: GameOver", screen);
        Assert.Contains("Stars: 3/3", screen);
        Assert.Contains("Completed: COMPLETED", screen);
        Assert.True(Var.needsRateUs);
        Assert.Equal(120, Var.bestScore);

        The.gameUI.ContinueGame(); // its button shows only below three stars
        screen = TestGame.Run("wait 0.1");
        Assert.Contains("screens: MainMenu", screen);
        Assert.Contains("LevelNumber: 2", screen);
        Assert.Contains("EnvironmentName: NEW YORK", screen);
        // Level 2's goal is $150, against level 1's $100.
        Assert.Contains("Goal: GOAL: $150", screen);
        Assert.Contains("BestScore: BEST: $120", screen);
    }

    [Fact]
    public void TheReviveScreen_CountsDown_ReviveBtnContinues_CancelReviveEndsTheGame()
    {
        Crash(2, 100, 3);
        string screen = TestGame.Run("click GameUI.OpenRevive");
        Assert.Contains("screens: Revive", screen);
        // The countdown starts at 5, and after 2.5 s the 2.5 seconds left show as 3.
        Assert.Contains("Countdown: 5", screen);
        Assert.Equal(1, The.revive.carParent.childCount); // the police car model, put on the interface layer
        Assert.All(The.revive.GetComponentsInChildren<Transform>(true), t => Assert.Equal(5, t.gameObject.layer));
        Assert.Contains("Countdown: 3", TestGame.Run("wait 2.5"));
        Assert.Contains("screens: InGame", TestGame.Run("click Revive.ReviveBtn"));
        Assert.Equal(GameState.InGame, GameLogic.gameState);

        TestGame.Run("click GameUI.ContinueRevive");
        Crash(2, 100, 3);
        // Left alone for 5.5 s, the revive screen's countdown of 5 runs out and ends the game.
        TestGame.Run("click GameUI.OpenRevive", "wait 5.5");
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        Assert.Contains("GAME OVER", Game.Screen());

        // an ad that did not pay ends the game once, and the revive screen with it
        Crash(2, 100, 3);
        TestGame.Run("click GameUI.OpenRevive", "click Revive.Continue false", "wait 3");
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        // Cancelling after the game has already ended must not end it again: the state stays
        // GameOver and the screen opens on the game over view.
        The.revive.CancelRevive();
        screen = TestGame.Run("wait 0.1");
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
        Assert.StartsWith("screens: GameOver\n", screen);
        Assert.Contains("ScoreNumber: $ 100/150", screen); // the score is not counted up again
    }

    [Theory]
    [InlineData(0, 100, 3, GameOverType.Lose, true, GameState.Revive)]
    [InlineData(1, 100, 3, GameOverType.Lose, true, GameState.GameOver)]  // the revive is used
    [InlineData(0, 99, 3, GameOverType.Lose, true, GameState.GameOver)]   // too little money
    [InlineData(0, 100, 4, GameOverType.Lose, true, GameState.GameOver)]  // too many cars left
    [InlineData(0, 100, 3, GameOverType.Win, true, GameState.GameOver)]   // won
    [InlineData(0, 100, 3, GameOverType.Lose, false, GameState.GameOver)] // no revive asked
    public void TheReviveRule(int used, int score, int carsLeft, GameOverType type, bool canRevive, GameState expected)
    {
        // At level 2 a revive is offered only with no revive used, $100 or more (99 fails), 3 cars
        // left (4 fails), a loss and canRevive. Each row changes one of these.
        PlayTests.Play(2);
        Var.currentReviveCount = used;
        Var.score = score;
        GameLogic.parkingsLeft = carsLeft;
        The.gameLogic.GameOver(LoseType.Crash, type, canRevive);
        Assert.Equal(expected, GameLogic.gameState);
        // The revive count rises only when the offer is made, and the best score takes the money
        // in every row.
        Assert.Equal(used + (expected == GameState.Revive ? 1 : 0), Var.currentReviveCount);
        Assert.Equal(score, Var.bestScore);
        The.gameLogic.GameOver(LoseType.Crash, type, canRevive); // a revive offer ends, a game over stays
        Assert.Equal(GameState.GameOver, GameLogic.gameState);
    }
}
