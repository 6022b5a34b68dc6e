// Playing a level through the scene of the start: the tutorial, the street, parking, crashing, the police, the
// last car; then the rules that judge a stop and draw the next car.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static float CarZ => The.player.transform.position.z;

    // Drives until a spot that pick accepts comes near, sets the car where a park started now stops `error`
    // metres short of the spot's centre, presses (holding it while the car slides, or a tap) and returns the spot.
    public static ParkingSpot Park(Func<ParkingSpot, bool> pick, float error = 0, bool otherSide = false)
    {
        ParkingSpot spot = null;
        float Lead() => The.player.speed * (The.player.parkDuration / 2 + 1.5f * StandIn.fixedStep);
        TestGame.WaitFor(() => (spot = The.world.activeParkingSpots.Where(s => pick(s) && s.transform.position.z > CarZ)
            .OrderBy(s => s.transform.position.z).FirstOrDefault()) != null && spot.transform.position.z - CarZ < Lead() + 1);
        Vector3 car = The.player.transform.position;
        car.z = spot.transform.position.z - error - Lead();
        The.player.transform.position = car;
        string side = (spot.transform.position.x < 0) != otherSide ? " left" : " right";
        TestGame.Run((Var.holdToDrift ? "press" : "tap") + side);
        TestGame.WaitFor(() => The.player.state != Vehicle.State.Parking, 2);
        TestGame.Run("release");
        return spot;
    }

    // A fresh game from a save at that level with the tutorial done, started.
    public static string Play(int level = 1)
    {
        TestGame.Fresh();
        Var.currentLevel = level;
        Var.tutorialComplete = true;
        Var.Save();
        UnityEngine.Random.InitState(level); // before the scene builds its street
        TestGame.Fresh(StandIn.persistentDataPath);
        return TestGame.Run("click GameUI.StartGame");
    }

    [Fact]
    public void FirstPlayOpensTheTutorial_ThenOneTutorialSpotLeftAndOneRight()
    {
        UnityEngine.Random.InitState(1);
        TestGame.Fresh();
        string screen = TestGame.Run("click GameUI.StartGame");
        Assert.Contains("screens: TutorialPopup", screen);
        Assert.DoesNotContain("GOT IT", screen);
        screen = TestGame.Run("wait 4", "click GameUI.TutorialUnderstoodButton");
        Assert.Contains("screens: InGame", screen);
        Assert.Contains("Tutorial: TAP TO PARK", screen);

        ParkingSpot left = Park(s => s.IsFree);
        Assert.True(left.transform.position.x < 0 && left.parked && left.tutorialObject);
        Assert.False(Var.tutorialComplete);
        ParkingSpot right = Park(s => s.IsFree);
        Assert.True(right.transform.position.x > 0 && right.parked && right.tutorialObject);
        Assert.True(Var.tutorialComplete);
        Assert.DoesNotContain("Tutorial:", Game.Screen());
    }

    [Fact]
    public void TheStreetKeepsComingAheadAndIsRecycledBehind_ForMinutes()
    {
        Play(20);
        var seen = new HashSet<string>();
        World world = The.world;
        for (int second = 0; second < 180; second++)
        {
            StandIn.Wait(1);
            if (second < 150) continue;
            foreach (GameEntity e in world.pooledObjects.Where(e => e.gameObject.activeSelf && e.transform.position.z > CarZ + 10))
                seen.Add(world.spaceFillersPool.Contains(e) ? "filler" : e.GetType().Name);
            Assert.All(world.pooledObjects.Where(e => e.gameObject.activeSelf),
                e => Assert.True(e.transform.position.z >= The.camera.transform.position.z - 11)); // the world runs before the camera moves
        }
        Assert.True(CarZ > 1500);
        Assert.Equal(new[] { "filler", "IllegalParkingSpot", "ParkingSpot", "RoadPiece", "RoadsideVehicle", "WorldChunk" }, seen.OrderBy(s => s));
        Assert.Contains(world.activeParkingSpots, s => s.IsFree && s.transform.position.z > CarZ);
    }

    [Theory]
    [InlineData(true, false)]  // hold to drift, the side of the free spot whatever half is pressed
    [InlineData(false, true)]  // a tap, the side of the half pressed
    public void APressParksOnItsSide_AFreeSpotPays(bool holdToDrift, bool manualDirection)
    {
        Play();
        Var.holdToDrift = holdToDrift;
        Var.manualDirection = manualDirection;
        VehicleSkin car = The.player.skin;
        int vibrations = StandIn.vibrations;
        ParkingSpot spot = Park(s => s.IsFree, 0.6f, otherSide: !manualDirection);
        Assert.Equal(vibrations + 1, StandIn.vibrations);
        Assert.True(spot.parked);
        Assert.Same(car, spot.parkedCar);
        Assert.Equal(spot.transform.position.x, car.transform.position.x, 2);
        Assert.Equal(20, Var.score);
        Assert.Equal(10.532f, Var.carSpeed, 3);
        string screen = Game.Screen();
        Assert.Contains("Score: $ 20", screen);
        Assert.Contains("CarsLeft: 9", screen);
        Assert.Contains("Driving, cars left 9", screen);
        Assert.NotSame(car, The.player.skin);
        Assert.Equal(0.2f, The.gameUI.inGameProgress.fill.fillAmount, 3);

        Park(s => s.IsFree, 0.1f, otherSide: !manualDirection); // perfect: twice the bonus
        Assert.Equal(60, Var.score);
        Assert.Equal(new[] { true, false, false }, The.gameUI.inGameProgressStars.Select(s => s.sprite == The.gameUI.starActiveSprite));
        if (manualDirection)
        {
            Park(s => s.IsFree, 0, otherSide: true); // the half pressed, away from the free spot
            Assert.Equal(Vehicle.State.Crashed, The.player.state);
        }
    }

    [Fact]
    public void StoppingOnAParkedCarCrashes_TheGameIsLost()
    {
        Play();
        ParkingSpot spot = Park(s => s.parked);
        Assert.Equal(Vehicle.State.Crashed, The.player.state);
        Assert.False(spot.parkedCar);
        StandIn.Wait(0.25f);
        The.camera.Shake(ParkDirection.Right, 5, 0.5f); // a shake over the crash's one
        string screen = TestGame.Run("wait 1.5");
        Assert.Equal(0, The.camera.roll, 3);
        Assert.Contains("screens: GameOver", screen);
        Assert.Contains("GAME OVER", screen);
        Assert.Equal((GameState.GameOver, LoseType.Crash, GameOverType.Lose), (GameLogic.gameState, GameLogic.loseType, GameLogic.gameOverType));
    }

    [Fact]
    public void StoppingOnAnIllegalSpotBringsThePolice_TheGameIsLost()
    {
        Play(20);
        ParkingSpot spot = Park(s => s.type == ParkingSpot.Type.Illegal && !s.parked);
        Assert.True(The.policeCar.gameObject.activeSelf);
        Assert.Equal(GameState.InGame, GameLogic.gameState);
        TestGame.WaitFor(() => GameLogic.gameState == GameState.GameOver, 3);
        Assert.True(The.policeCar.transform.position.z < CarZ && The.policeCar.transform.position.z > CarZ - 6);
        Assert.Equal(LoseType.IllegalPark, GameLogic.loseType);
        Assert.Contains("screens: GameOver", Game.Screen());
    }

    [Theory]
    [InlineData(90, GameOverType.Win, LoseType.None)]
    [InlineData(0, GameOverType.Lose, LoseType.NoCarsLeft)]
    public void TheLastCarWinsWithTheGoalReached_ElseNoCarsLeft(int score, GameOverType type, LoseType lose)
    {
        Play();
        GameLogic.parkingsLeft = 1;
        Var.score = score;
        Park(s => s.IsFree, 0.6f);
        Assert.Equal(type == GameOverType.Win, The.gameLogic.levelComplete);
        if (type == GameOverType.Win)
        {
            Assert.Equal(GameState.InGame, GameLogic.gameState);
            float yaw = The.camera.yaw;
            TestGame.Run("wait 1");
            Assert.NotEqual(yaw, The.camera.yaw); // the finish animation turns the camera
            TestGame.WaitFor(() => GameLogic.gameState == GameState.GameOver, 1);
        }
        Assert.Equal((GameState.GameOver, type, lose), (GameLogic.gameState, GameLogic.gameOverType, GameLogic.loseType));
        Assert.Contains("screens: GameOver", Game.Screen());
        Assert.Equal(type == GameOverType.Win, Game.Screen().Contains("LEVEL COMPLETE"));
    }

    // The car stopped `offset` metres past the centre of the spot that `pick` accepts, on that spot's side.
    [Theory]
    [InlineData("free", 0.35f, 40, 2)]   // perfect: within the allowed error, twice the bonus
    [InlineData("free", -0.45f, 20, 0)]  // a plain park
    [InlineData("free", 0.9f, 20, 1)]    // a near miss: past half the buffer, within it
    [InlineData("free", 1.1f, 0, -1)]    // outside the buffer: crash
    [InlineData("taken", 0, 0, -1)]      // on a parked car: crash
    [InlineData("none", 0, 0, -1)]       // beyond the last spot: crash
    [InlineData("illegal", 0, 0, -2)]    // the police come
    public void JudgingAStop(string kind, float offset, int pay, int effect)
    {
        Play(20);
        ParkingSpot spot = null;
        TestGame.WaitFor(() => (spot = The.world.activeParkingSpots.FirstOrDefault(s => s.transform.position.z > CarZ + 5 &&
            (kind == "free" ? s.IsFree : kind == "taken" ? s.parked : !s.parked && s.type == ParkingSpot.Type.Illegal))) != null);
        Vector3 pos = spot.transform.position + Vector3.forward * offset;
        if (kind == "none") pos.z = Mathf.Max(The.world.lastLeftSidePosition, The.world.lastRightSidePosition) + 10;
        The.player.transform.position = pos;
        The.player.state = Vehicle.State.Parked;
        The.gameLogic.JudgeStop(pos.x < 0 ? ParkDirection.Left : ParkDirection.Right);

        Assert.Equal(pay, Var.score);
        Assert.Equal(effect == 2 ? 1 : 0, Var.perfectStreak);
        Assert.Equal(pay > 0, spot.parked && spot.parkedCar);
        Assert.Equal(pay > 0 ? 9 : 10, GameLogic.parkingsLeft);
        if (effect >= 0) Assert.Equal(effect, Array.FindIndex(The.pool.parkingEffects, e => e.gameObject.activeSelf));
        Assert.Equal(effect == -1, The.player.state == Vehicle.State.Crashed);
        Assert.Equal(effect == -2, The.policeCar.gameObject.activeSelf);
    }

    [Fact]
    public void HoldingToDrift_AReleaseBeforeTheEndPutsTheCarBackInItsLane()
    {
        Play();
        TestGame.Run("wait 1", "press left", "wait 0.2", "release");
        Assert.Equal(Vehicle.State.Driving, The.player.state);
        TestGame.Run("wait 1");
        Assert.Equal(0, The.player.transform.position.x);
        Assert.Equal(Var.defaultCarSpeed, The.player.speed);
        Assert.Equal((10, GameState.InGame), (GameLogic.parkingsLeft, GameLogic.gameState));
    }

    [Fact]
    public void GetNextCarDrawsByRarityWeight_TheWheelFavoursNewCarsAndThisCity()
    {
        TestGame.Fresh();
        UnityEngine.Random.InitState(7);
        VehicleSkin[] cars = The.gameLogic.playerCars; // Hatchback, Sedan (common), Taxi, Roadster (rare), Coupe (epic), Limousine (legendary)
        float Share(string name, bool wheel) => Enumerable.Range(0, 4000).Count(i => The.gameLogic.GetNextCar(cars, wheel).carName == name) / 4000f;
        Assert.Equal(1500 / 4300f, Share("Hatchback", false), 0.02f);
        Assert.Equal(100 / 4300f, Share("Limousine", false), 0.01f);
        // the two starting cars are owned; London is home to Hatchback, Roadster and Coupe
        Assert.Equal(1500 / 50300f, Share("Sedan", true), 0.01f);
        Assert.Equal(3500 / 50300f, Share("Hatchback", true), 0.01f);
        Assert.Equal(12500 / 50300f, Share("Roadster", true), 0.02f);
        Assert.Equal(10100 / 50300f, Share("Limousine", true), 0.02f);
        Assert.Same(cars[1], The.gameLogic.GetNextCar(new[] { new SaveCar("Nothing", 1), new SaveCar("Sedan", 1) }));
    }
}
