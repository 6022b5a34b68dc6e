/*
 * Starts with no save file and checks the main menu's environment, goal and best-score texts, then
 * that clicking the options button opens the options screen.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void WithNoSaveTheMainMenuShowsEnvironmentGoalAndBestScore_AndOptionsOpen()
    {
        string screen = TestGame.Fresh();
        Assert.Contains("screens: MainMenu", screen);
        Assert.Contains("EnvironmentName: LONDON", screen);
        Assert.Contains("Goal: GOAL: $100", screen);
        Assert.Contains("BestScore: BEST: $0", screen);

        Assert.Contains("screens: OptionsMenu", TestGame.Run("click GameUI.OpenOptionsMenu"));
    }
}
