/*
 * Drives the in-game console with command lines through TestGame.Run and checks both the text it
 * returns and the engine values the commands change: rows in the console, quit requests, scene
 * reloads, frame rate and time scale. Every test starts from TestGame.Fresh, which also returns
 * the first screen. The last two tests use the same runner to check localized texts on the revive
 * screen and the main menu.
 */
using UnityEngine;
using Xunit;

public class ConsoleTests
{
    /// <summary>
    /// Each printed console line is one child here, so childCount measures what is on screen.
    /// </summary>
    static Transform Rows => Rennotra.Console.instance.content;

    [Fact]
    public void Title_DrawsTheArt_ClsAndClr_EmptyTheConsole()
    {
        TestGame.Fresh();
        Assert.Contains("console: Type a command", TestGame.Run("console title"));
        Assert.NotEqual(0, Rows.childCount);
        TestGame.Run("console cls");
        Assert.Equal(0, Rows.childCount);
        // fps prints a line, and clr must clear it as cls does.
        TestGame.Run("console fps", "console clr");
        Assert.Equal(0, Rows.childCount);
    }

    [Fact]
    public void QuitAndExit_QuitTheGame()
    {
        TestGame.Fresh();
        Assert.Contains("console: Quitting the game...", TestGame.Run("console quit"));
        Assert.True(StandIn.quitRequested);
        // Cleared so that the exit alias is checked on its own.
        StandIn.quitRequested = false;
        TestGame.Run("console exit");
        Assert.True(StandIn.quitRequested);
    }

    [Fact]
    public void ResetRestartAndMap_ReloadTheScene_AtNormalSpeed_AndTheMapsAreListed()
    {
        TestGame.Fresh();
        foreach (string line in new[] { "reset", "restart", "map Game" })
        {
            GameLogic logic = The.gameLogic;
            // Time is slowed to 0.5 before each reload. A new GameLogic after 0.5 s shows the
            // scene reloaded, and a scale of 1 shows the reload set speed back to normal.
            TestGame.Run("console time scale 0.5", "console " + line, "wait 0.5");
            Assert.NotSame(logic, The.gameLogic);
            Assert.Equal(1, Time.timeScale);
        }
        Assert.Contains("console: Map <color=#FFD54F>Game</color> restarted", TestGame.Run("console restart"));
        StandIn.RegisterScene("Empty", () => { }); // a second scene in the build, not loaded
        string screen = TestGame.Run("wait 0.5", "console list maps");
        // Game is listed before Empty, then a closing line, and the reloaded scene is back on the
        // main menu.
        Assert.Contains("console: Game\n  console: Empty\n  console: All scenes listed", screen);
        Assert.Contains("screens: MainMenu", screen);
    }

    [Fact]
    public void Fps_TogglesTheCounter_MaxFpsAndTimeScale_SetTheirValues()
    {
        TestGame.Fresh();
        UnityEngine.UI.Text fps = Rennotra.Console.instance.fpsText;
        Assert.Contains("FPS counter <color=#81C784>enabled", TestGame.Run("console fps"));
        TestGame.Run("wait 0.5");
        Assert.True(fps.gameObject.activeSelf);
        // Within the 0.5 s wait the counter has updated its text.
        Assert.Equal("FPS: 30", fps.text);
        Assert.Contains("FPS counter <color=#E57373>disabled", TestGame.Run("console fps"));
        Assert.False(fps.gameObject.activeSelf);

        Assert.Contains("console: Max FPS set to 45", TestGame.Run("console max fps 45"));
        Assert.Equal(45, Application.targetFrameRate);
        Assert.Contains("console: Time scale set to", TestGame.Run("console time scale 0.25"));
        Assert.Equal(0.25f, Time.timeScale);
        // time speed sets the same Time.timeScale as time scale.
        TestGame.Run("console time speed 0.5");
        Assert.Equal(0.5f, Time.timeScale);
    }

    [Fact]
    public void UnknownLines_AndUnparsableNumbers_ChangeNothing_AndTheConsoleKeepsWorking()
    {
        TestGame.Fresh();
        Assert.Contains("console: Unknown command: <color=#FFD54F>fpsx", TestGame.Run("console fpsx"));
        // map with no name counts as unknown, not as an error.
        Assert.Contains("Unknown command", TestGame.Run("console map"));
        TestGame.Run("console max fps 50");
        // A word where a number belongs prints an error and leaves the earlier 50 in place. A bad
        // time scale likewise leaves 1, and the console still runs fps while the game still
        // reaches the main menu.
        Assert.Contains("console: <color=#E57373>Error:", TestGame.Run("console max fps fifty"));
        TestGame.Run("console time scale x");
        Assert.Equal(50, Application.targetFrameRate);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("FPS counter", TestGame.Run("console fps"));
        Assert.Contains("screens: MainMenu", TestGame.Run("wait 0.5"));
    }

    [Theory]
    [InlineData(LoseType.Crash, "CRASHED!")]
    [InlineData(LoseType.IllegalPark, "BUSTED!")]
    [InlineData(LoseType.DidntPark, "MISSED THE SPOT!")]
    public void ReviveScreen_ShowsTheLocalizedReason(LoseType lose, string text)
    {
        TestGame.Fresh();
        // The reason is read from the static GameLogic.loseType when the revive screen opens, so
        // setting it alone is enough.
        GameLogic.loseType = lose;
        Assert.Contains("TopText: " + text, TestGame.Run("click GameUI.OpenRevive"));
    }

    [Fact]
    public void MainMenuGoal_IsTheLocalizedText_AtTheStartAndWhenRefreshed()
    {
        // Goals across these tests run $100, $150 and $200 for levels 1 to 3. GiveStars through
        // the debug menu is the refresh that must pick up level 3's $200.
        Assert.Contains("Goal: GOAL: $100", TestGame.Fresh());
        Var.currentLevel = 3;
        Assert.Contains("Goal: GOAL: $200", TestGame.Run("click DebugMenu.Enable", "click DebugMenu.GiveStars"));
    }
}
