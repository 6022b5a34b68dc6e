/*
 * Exercises the lucky wheel: opening it after a won or lost game, from the main menu and as a
 * bonus wheel, then rolling, stopping and taking the prize. Spin lets the wheel roll for a second,
 * clicks stop, waits until the done panel is active and the prize popup has fully faded in, and
 * returns the screen text. Fresh reseeds UnityEngine.Random with 7 after the reset, so each run
 * draws the same cars. Owned returns a car's unlocked record or null, which shows whether a prize
 * was added and how many copies are held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LuckyWheelTests
{
    static LuckyWheel Wheel => The.luckyWheel;

    // Lets the wheel roll, stops it and waits for the prize popup; returns the screen.
    static string Spin()
    {
        TestGame.Run("wait 1", "click LuckyWheel.StopWheel");
        TestGame.WaitFor(() => Wheel.doneUIHolder.activeSelf && Wheel.popupCanvasGroup.alpha >= 1);
        return Game.Screen();
    }

    static void Fresh()
    {
        TestGame.Fresh();
        Random.InitState(7);
    }

    /// <summary>
    /// Tests call this after each opening or respin to tell that the wheel is rolling again rather
    /// than showing a prize.
    /// </summary>
    static bool Spinning() => Wheel.open && Wheel.spinUIHolder.activeSelf && !Wheel.doneUIHolder.activeSelf;
    static SaveCar Owned(string car) => Var.unlockedCars.Find(c => c.carName == car);

    [Fact]
    public void GameOverWithThreeStars_WheelWinsACar_ThenTheGameRestartsIntoTheGarage()
    {
        Fresh();
        TestGame.Run("click GameUI.TutorialUnderstoodButton");
        // A score equal to the goal makes this forced win award three stars.
        Var.score = Var.scoreToNextLevel;
        The.gameLogic.GameOver(LoseType.None, GameOverType.Win, false);
        TestGame.WaitFor(() => The.gameOver.starsButtonsHolder.gameObject.activeSelf);
        Assert.Equal(3, Var.stars);

        Assert.Contains("screens: LuckyWheel", TestGame.Run("click GameUI.OpenLuckyWheel"));
        Assert.Contains("Title: 新车", Spin());
        string car = Wheel.chosenCar.skin.carName;
        // After a win, taking the prize moves to level 2 and opens the garage, while the game
        // state returns to MainMenu.
        string screen = TestGame.Run("click LuckyWheel.TakePrize", "wait 3");
        Assert.Contains("screens: Garage", screen);
        Assert.Equal(2, Var.currentLevel);
        Assert.Equal(1, Owned(car).carsOwned);
        Assert.Contains(Object.FindObjectsOfType<CarListObject>(), c => c.GetName() == car && c.stars.activeSelf);
        Assert.Equal(GameState.MainMenu, GameLogic.gameState);
    }

    [Fact]
    public void AfterALostGame_AnAdOpensTheWheel()
    {
        Fresh();
        TestGame.Run("click GameUI.TutorialUnderstoodButton");
        The.gameLogic.GameOver(LoseType.Crash, GameOverType.Lose, false);
        TestGame.WaitFor(() => The.gameOver.notEnoughStarsHolder.gameObject.activeSelf);
        Assert.Contains("screens: LuckyWheel", TestGame.Run("click GameUI.OpenLuckyWheelRewardedAd"));
        // Each rewarded ad is recorded in SayKit.shown with its placement name, which the tests
        // match.
        Assert.Contains("rewarded ad_rewarded_win_car", SayKit.shown);
        Assert.True(Spinning());
    }

    [Fact]
    public void FromTheMainMenu_CarsRollBothSides_StopParksOne_TakePrizeOpensTheGarageAndSaves()
    {
        Fresh();
        Assert.Contains("screens: LuckyWheel", TestGame.Run("click GameUI.OpenLuckyWheelRewardedAdMainMenu"));
        Assert.Contains("rewarded ad_rewarded_luckywheel_mainmenu", SayKit.shown);
        // Opening from the main menu hides the wheel button and pauses time.
        Assert.False(The.gameUI.luckyWheelButton.gameObject.activeSelf);
        Assert.Equal(0, Time.timeScale);

        TestGame.Run("wait 5");
        var cars = Wheel.cars.ToArray();
        // After five seconds, cars sit on both sides of the centre and within 800 units above or
        // below it.
        Assert.Contains(cars, c => c.transform.localPosition.x < 0);
        Assert.Contains(cars, c => c.transform.localPosition.x > 0);
        Assert.All(cars, c => Assert.InRange(c.transform.localPosition.y, -800f, 800f));
        // The car nearest the centre line must move within 0.1 seconds, which shows the wheel is
        // still rolling.
        Transform middle = cars.OrderBy(c => Mathf.Abs(c.transform.localPosition.y)).First().transform;
        float y = middle.localPosition.y;
        TestGame.Run("wait 0.1");
        Assert.NotEqual(y, middle.localPosition.y);

        string screen = Spin();
        string car = Wheel.chosenCar.skin.carName;
        Assert.Contains("CarName: " + car, screen);
        Assert.Contains("Rarity: " + Wheel.chosenCar.skin.rarity.ToString().ToUpper(), screen);
        // The bonus is matched inside its size tag, exactly as the popup text prints it.
        Assert.Contains("Earnings: 获得: <size=18>$" + Wheel.chosenCar.skin.GetParkingBonus() + "</size>", screen);
        TestGame.Run("wait 2");
        // Two seconds after the stop, the chosen car is parked at (0, 25, -650).
        Assert.Equal(new Vector3(0, 25, -650), Wheel.chosenCar.transform.localPosition);

        Assert.Contains("screens: Garage", TestGame.Run("click LuckyWheel.TakePrize", "wait 3"));
        Assert.Equal(car, The.garage.clickedCar.GetName());
        string path = StandIn.persistentDataPath;
        // A reload from the same save path shows one copy owned and one spin counted.
        TestGame.Fresh(path);
        Assert.Equal(1, Owned(car).carsOwned);
        Assert.Equal(1, Var.luckyWheelSpins);
    }

    [Fact]
    public void TheBonusWheelRollsCars()
    {
        Fresh();
        Assert.Contains("screens: LuckyWheel", TestGame.Run("click GameUI.OpenBonusWheel", "wait 1"));
        Assert.True(Spinning());
        Assert.NotEmpty(Wheel.cars);
    }

    [Fact]
    public void GetAnotherTakesThePrizeAndSpinsAgain_StartAgainSpinsWithoutIt()
    {
        Fresh();
        TestGame.Run("click GameUI.OpenLuckyWheelRewardedAdMainMenu");
        Spin();
        string car = Wheel.chosenCar.skin.carName;
        // GetAnotherAd adds the current prize before respinning, so the car is already owned and
        // its button is hidden afterwards.
        TestGame.Run("click LuckyWheel.GetAnotherAd");
        Assert.Contains("rewarded ad_rewarded_luckywheel_bonus", SayKit.shown);
        Assert.NotNull(Owned(car));
        Assert.True(Spinning());
        Assert.False(Wheel.getAnotherButton.gameObject.activeSelf);

        Spin();
        int owned = Var.unlockedCars.Count;
        Wheel.StartAgainAd(); // its button is never shown
        TestGame.Run("wait 0.05");
        Assert.Contains("rewarded ad_rewarded_luckywheel", SayKit.shown);
        Assert.True(Spinning());
        // Starting again discards the second prize: the owned count stays unchanged and the spin
        // counter stays at one.
        Assert.Equal(owned, Var.unlockedCars.Count);
        Assert.Equal(1, Var.luckyWheelSpins);
    }

    [Fact]
    public void TheFirstWheelsDrawOnlyStartingCarsThePlayerLacks()
    {
        Fresh();
        Var.unlockedCars.Add(new SaveCar("Taxi", 1));
        TestGame.Run("click GameUI.OpenLuckyWheelRewardedAdMainMenu");
        for (int i = 0; i < 20; i++)
        {
            TestGame.Run("wait 0.5");
            // With Taxi owned, every car on the wheel is a Roadster or a Coupe, sampled every half
            // second for ten seconds.
            Assert.All(Wheel.cars, c => Assert.Contains(c.skin.carName, new[] { "Roadster", "Coupe" }));
        }
    }

    // The only car left to draw is a new one: it is added once; one from this city halves that city's bonus.
    [Theory]
    [InlineData("Taxi", "Roadster", "Coupe", 1000f)]
    [InlineData("Roadster", "Coupe", "Taxi", 2000f)]
    public void ANewCarIsAddedOnce_OneFromThisCityHalvesItsBonus(string owned1, string owned2, string won, float bonus)
    {
        Fresh();
        Var.unlockedCars.Add(new SaveCar(owned1, 1));
        Var.unlockedCars.Add(new SaveCar(owned2, 1));
        TestGame.Run("click GameUI.OpenLuckyWheelRewardedAdMainMenu");
        Assert.Contains("Title: 新车", Spin());
        TestGame.Run("click LuckyWheel.TakePrize");
        // Counting by name shows that the prize did not create a second record.
        Assert.Equal(1, Var.unlockedCars.Count(c => c.carName == won));
        Assert.Equal(1, Owned(won).carsOwned);
        // Winning Coupe leaves a city bonus of 1000 and winning Taxi leaves 2000, so only Coupe
        // halves it.
        Assert.Equal(bonus, Var.currentLocationSpawnBonus);
    }

    [Fact]
    public void AnOwnedCarIsUpgraded_InTheGarageAndInTheSelection()
    {
        Fresh();
        foreach (var skin in The.gameLogic.playerCars.Skip(2)) Var.unlockedCars.Add(new SaveCar(skin.carName, 1));
        // Every car beyond the first two is owned, and the rare, epic and legendary weights and
        // the city bonus are zeroed. The draw therefore lands on an owned car, and the popup shows
        // an upgrade.
        SayKit.gameConfig.rareCarSpawnWeight = SayKit.gameConfig.epicCarSpawnWeight = SayKit.gameConfig.legendaryCarSpawnWeight = 0;
        Var.currentLocationSpawnBonus = 0;
        TestGame.Run("click GameUI.OpenLuckyWheelRewardedAdMainMenu");
        string screen = Spin();
        VehicleSkin car = Wheel.chosenCar.skin;
        Assert.Contains("Title: 升级", screen);
        Assert.Contains("+$" + car.GetParkingBonusIncrease(), screen);
        TestGame.Run("click LuckyWheel.TakePrize");
        Assert.Equal(2, Owned(car.carName).carsOwned);
        // The upgrade reaches the selected copy too, not only the unlocked record.
        Assert.Equal(2, Var.selectedCars.Find(c => c.carName == car.carName).carsOwned);
    }
}
