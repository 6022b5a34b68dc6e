using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>
    /// Passing the current persistentDataPath back into Fresh makes the new start read the save the
    /// previous run wrote, while every static is reset.
    /// </summary>
    static string Restart()
    {
        StandIn.Shutdown();
        return TestGame.Fresh(StandIn.persistentDataPath);
    }

    /// <summary>
    /// For [Taxi 3, Coupe 2] this gives "Taxi3 Coupe2". List order is kept, so the asserts check
    /// order as well as contents.
    /// </summary>
    static string Cars(List<SaveCar> cars) => string.Join(" ", cars.Select(c => c.carName + c.carsOwned));

    [Fact]
    public void Progress_SurvivesARestart()
    {
        TestGame.Fresh();
        Var.currentLevel = 3;
        Var.stars = 2;
        Var.bestScore = 180;
        Var.lossCount = 4;
        Var.luckyWheelSpins = 5;
        Var.tutorialComplete = true;
        Var.unlockedCars = new List<SaveCar> { new SaveCar("Hatchback", 1), new SaveCar("Taxi", 3), new SaveCar("Coupe", 2) };
        Var.selectedCars = new List<SaveCar> { new SaveCar("Taxi", 3), new SaveCar("Coupe", 2) };
        Var.Save();

        string screen = Restart();
        Assert.Contains("LevelNumber: 3", screen);
        Assert.Contains("BEST: $180", screen);
        Assert.Equal((2, 4, 5, true), (Var.stars, Var.lossCount, Var.luckyWheelSpins, Var.tutorialComplete));
        Assert.Equal("Hatchback1 Taxi3 Coupe2", Cars(Var.unlockedCars));
        Assert.Equal("Taxi3 Coupe2", Cars(Var.selectedCars));
        Assert.Equal(3, Var.GetCar("Taxi").carsOwned);
    }

    [Fact]
    public void UnknownCarsInTheSave_AreDropped_AndTheFirstStartingCarIsSelected()
    {
        TestGame.Fresh();
        // Sedan, with its count of 2, is expected to survive the load while Hovercraft is dropped.
        // That empties the selected list, and the load must then fall back to Hatchback1 and put
        // that car on the player.
        Var.unlockedCars = new List<SaveCar> { new SaveCar("Sedan", 2), new SaveCar("Hovercraft", 1) };
        Var.selectedCars = new List<SaveCar> { new SaveCar("Hovercraft", 1) };
        Var.Save();

        Restart();
        Assert.Equal("Sedan2", Cars(Var.unlockedCars));
        Assert.Equal("Hatchback1", Cars(Var.selectedCars));
        Assert.Equal("Hatchback", The.player.skin.carName);
    }

    [Fact]
    public void ClearSave_StartsAfresh_AcrossARestart()
    {
        TestGame.Fresh();
        Var.currentLevel = 4;
        Var.bestScore = 300;
        // GetAllCars runs before ClearSave, yet after the restart only the two starting cars
        // remain, so the clear also undoes it. The half-second wait runs game time before the
        // restart.
        TestGame.Run("click DebugMenu.GetAllCars", "click DebugMenu.ClearSave", "wait 0.5");

        string screen = Restart();
        Assert.Contains("LevelNumber: 1", screen);
        Assert.Contains("BEST: $0", screen);
        Assert.Equal("Hatchback1 Sedan1", Cars(Var.unlockedCars));
        Assert.Equal("Hatchback1 Sedan1", Cars(Var.selectedCars));
    }

    [Fact]
    public void ASaveFileHoldingAnotherType_IsRefused()
    {
        TestGame.Fresh();
        // The save path gets a validly serialized List<int>, so deserializing succeeds but gives
        // the wrong type. The load must log and leave level 1.
        using (var file = File.Create(Application.persistentDataPath + Var.dataPathString))
            new BinaryFormatter().Serialize(file, new List<int> { 7 });

        Restart();
        Assert.Contains(StandIn.logLines, line => line.Contains("SerializationException: Unexpected type in save file: System.Collections.Generic.List"));
        Assert.Equal(1, Var.currentLevel);
    }
}
