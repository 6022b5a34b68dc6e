/*
 * Holds the game's global state as static fields: run values such as score and speed, persistent
 * progress, and tuning constants. Properties clamp game config values into fixed ranges before
 * use. Level-based helpers turn those values into per-level spot sizes, side-vehicle chances and
 * goals. Save copies the persistent fields and both car lists into a GameData object and
 * serializes it to a file under Application.persistentDataPath. Load reads that file back through
 * SaveDataBinder and matches the cars against The.gameLogic.playerCars. The car lists must exist,
 * through Load, ResetCarsList or ClearSave, before Save runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
using Random = UnityEngine.Random;

public class Var {

    #region Inspector

    public static bool tutorialComplete = false;
    public static float score = 0;
    public static float perfectStreak = 0;
    public static int bestScore = 0;
    public static int currentLevel = 1;
    public static int stars = 0;

    public static float scoreToNextLevel;

    public static int luckyWheelCost = 3;
    public static bool firstRunInSession = true;

    public static bool initAnalytics = true;

    public static float roadWidth = 1.75f;

    public static int currentReviveCount = 0;

    public static float parkingSpotSize = 3.1f;

    public static float sideVehicleChance = 1;
    public static int lossCount = 0;

    public static int luckyWheelSpins = 0;

    public static bool needsRateUs = false;

    //DEBUG
    public static bool holdToDrift = true;
    public static bool manualDirection = false;
    public static float policeOffset = 0f;

    public static float carSpeed = 4f;
    public static float parkingSpaceBuffer = 5f;


    public static int newCarSpawnWeightBonus = 10000;

    public static float defaultCarSpeed = 10f;
    public static float maxCarSpeed = 17f;

    public static float defaultParkingSpaceBuffer = 1f;

    public static float locationSpawnBonus = 2000f;
    /// <summary>
    /// Static initializers run in textual order, so this starts at 2000, the value of
    /// locationSpawnBonus above.
    /// </summary>
    public static float currentLocationSpawnBonus = locationSpawnBonus;
    public static float allowedParkingError = 0.4f;

    public static string iOSLeaderboard = "YOUR_IOS_LEADERBOARD_ID";
    public static string androidLeaderboard = "YOUR_ANDROID_LEADERBOARD_ID";

    public static string dataPathString = "/GameSave.dat";

    #endregion

    #region Links

    //-------------------------------
    //Links
    //----------------------------

    public static string privacyPolicyLink = "https://legal.publisher.example/privacypolicy";

    public static string instagramWebLink = "http://www.instagram.com/examplestudio/";
    public static string instagramAppLink = "instagram://user?username=examplestudio";

    public static string facebookWebLink = "http://www.facebook.com/examplestudiogames/";
    public static string facebookAppLink = "fb://page/100000000000000";
    public static string facebookAppLinkAndroid = "fb://page/100000000000000";
    public static string facebookAppLinkiOS = "fb://profile/100000000000000";

    public static string twitterWebLink = "http://twitter.com/examplestudiogames";
    public static string twitterAppLink = "twitter://user?user_id=1000000000";

    #endregion

    #region Static Fields

    //--------------------Static cars list
    public static List<SaveCar> unlockedCars;
    /// <summary>
    /// Both lists hold pairs of car name and owned count. Save converts them to arrays and Load
    /// rebuilds them from arrays.
    /// </summary>
    public static List<SaveCar> selectedCars;

    #endregion

    #region LOGIN

    public static bool loggedIn = false;
    public static bool hadSuccessfulLogin = false;

    #endregion

    #region OTHER CODE

    public static bool isNoAdsPurchased()
    {
        // GetInt returns 0 for a missing key, so this stays false until PurchaseNoAds runs. The
        // flag lives in PlayerPrefs, not in the save file.
        if (PlayerPrefs.GetInt("noadspurchased") == 1)
        {
            return true;
        } else
        {
            return false;
        }

    }

    public static void PurchaseNoAds()
    {
        PlayerPrefs.SetInt("noadspurchased", 1);
    }

    #endregion

    #region Properties

    public static readonly float[] starPercentages = new float[] { .5f, .8f, 1f };

    /// <summary>
    /// With parkingsAllowed clamped to 10..50, this ranges from 18 to 98. For example, 20 allowed
    /// parkings gives (20 - 1) * 2 = 38.
    /// </summary>
    public static float maxParkingPoints { get { return (parkingsAllowed - 1) * 2; } }

    public static bool TutorialActive()
    {
        // True only when the tutorial hasn't been completed and the config enables it.
        if (tutorialComplete == false && SayKit.gameConfig.inGameTutorialEnabled == true)
            return true;
        else
            return false;
    }

    /// <summary>
    /// InverseLerp gives 0 at level 1 and 1 at badParkingLevel, clamped in between. With
    /// badParkingLevel 11, level 6 gives 0.5.
    /// </summary>
    public static float badParkingAmount { get { return Mathf.InverseLerp(1, SayKit.gameConfig.badParkingLevel, currentLevel); } }

    //Parking spaces allowed during the game
    public static float parkingsAllowed { get { return Mathf.Clamp(SayKit.gameConfig.parkingsAllowed, 10, 50); } }

    //Points addition percent for each car you own
    public static float locationCarMultiplier { get { return Mathf.Clamp(SayKit.gameConfig.locationCarMultiplier, 1, 5); } }

    //Revive options
    //-------------------

    //After all the parkings till this point remaining, revive option will pop up
    public static float reviveTreshold { get { return Mathf.Clamp(SayKit.gameConfig.reviveTreshold, .1f, 1f); } }

    //Points needed to be collected before revive option pop up
    public static float revivePointsTreshold { get { return Mathf.Clamp(SayKit.gameConfig.revivePointsTreshold, 0, 500); } }

    //How many this can you revive per game
    public static int reviveAmount { get { return Mathf.Clamp(SayKit.gameConfig.reviveAmount, 1, 5); } }
    public static int rateLevel { get { return Mathf.Clamp(SayKit.gameConfig.rateLevel, 1, 20); } }

    public static int levelsInEnvironment { get { return Mathf.Clamp(SayKit.gameConfig.levelsInEnvironment, 1, 5); } }
    
    public static int luckyWheelStarsNeeded { get { return Mathf.Clamp(SayKit.gameConfig.luckyWheelStarsNeeded, 1, 10); } }

    //Parking management
    //---------------------------

    //Minimum distance between spots at the end of the game
    public static float minParkingSpotDist { get { return Mathf.Clamp(SayKit.gameConfig.minParkingSpotDist, 5, 50); } }

    public static float minMaxParkingSpotDist { get { return Mathf.Clamp(SayKit.gameConfig.minMaxParkingSpotDist, 5, 50); } }

    public static float firstParkingSpotDist { get { return Mathf.Clamp(SayKit.gameConfig.firstParkingSpotDist, 10, 50); } }

    public static float realSpotStartingChance { get { return Mathf.Clamp(SayKit.gameConfig.realSpotStartingChance, 0, 1); } }
    
    //How much will the chance increase on each run
    public static float realSpotChanceIncrease { get { return Mathf.Clamp(SayKit.gameConfig.realSpotChanceIncrease, 0, 1); } }

    //Random chance on the main menu to pop up the option
    public static float mainMenuLuckyWheelChance { get { return Mathf.Clamp(SayKit.gameConfig.mainMenuLuckyWheelChance, 0, 1); } }

    //The max loss in a row for the main menu lucky wheel before you get it for free
    public static int mainMenuLuckyWheelLossCount { get { return Mathf.Clamp(SayKit.gameConfig.mainMenuLuckyWheelLossCount, 0, 20); } }

    //Other cars in the road
    //--------------------------

    //Side Vehicle start spawn chance - legal parking will spawn instead when rolled
    public static float illegalParkingSpotStartPercent { get { return Mathf.Clamp(SayKit.gameConfig.illegalParkingSpotStartPercent, 0, 1); } }

    //End percent
    public static float illegalParkingSpotEndPercent { get { return Mathf.Clamp(SayKit.gameConfig.illegalParkingSpotEndPercent, 0, 1); } }

    //End Level for the max amount of obstacles in the road
    public static int illegalParkingSpotEndLevel { get { return Mathf.Clamp(SayKit.gameConfig.illegalParkingSpotEndLevel, 0, 50); } }

    //Random ranges after the end level - the larger the range between the two, the more the randomization, the harsher the jump
    public static float illegalParkingSpotRandomMin { get { return Mathf.Clamp(SayKit.gameConfig.illegalParkingSpotRandomMin, 0, 1); } }
    
    public static float illegalParkingSpotRandomMax { get { return Mathf.Clamp(SayKit.gameConfig.illegalParkingSpotRandomMax, 0, 1); } }

    //Spot size
    //Start spot size
    public static float parkingSpotStartSize { get { return Mathf.Clamp(SayKit.gameConfig.parkingSpotStartSize, 2.5f, 6); } }

    //End spot size
    public static float parkingSpotEndSize { get { return Mathf.Clamp(SayKit.gameConfig.parkingSpotEndSize, 2f, 5); } }

    //Level that the spot size will reach the end
    public static int parkingSpotEndLevel { get { return Mathf.Clamp(SayKit.gameConfig.parkingSpotEndLevel, 0, 50); } }

    //Level goals
    public static int startingGoal { get { return Mathf.Clamp(SayKit.gameConfig.startingGoal, 50, 500); } }
    public static int goalIncrease { get { return Mathf.Clamp(SayKit.gameConfig.goalIncrease, 0, 200); } }

    #endregion


    #region Logic Methods

    //-----------------------------
    //BACKEND METHODS
    //-----------------------------


    //Randomize between min and max values
    public static float GetSideVehicleChance(int currentlvl = -1)
    {
        // -1 means use Var.currentLevel.
        if (currentlvl == -1)
            currentlvl = Var.currentLevel;

        // Up to the end level, the illegal-spot share moves linearly from start to end and one
        // minus it is returned. With start 0.2, end 0.6 and end level 11, level 6 gives t = 0.5, a
        // share of 0.4, and 0.6 returned.
        if (currentlvl <= illegalParkingSpotEndLevel)
        {
            return 1 - Mathf.Lerp(illegalParkingSpotStartPercent, illegalParkingSpotEndPercent, ((float)currentlvl - 1) / (illegalParkingSpotEndLevel - 1));
        }
        else
        {

            // Past the end level the value is random but seeded by the level, so the same level
            // always yields the same chance.
            Random.InitState(currentlvl * 15);

            var rand =  1 - Random.Range(illegalParkingSpotRandomMin, illegalParkingSpotRandomMax);

            //Reset To Global Seed
            try
            {
                // Reseeding from the tick count replaces the fixed seed, so later
                // UnityEngine.Random calls elsewhere don't follow a repeatable sequence. Any
                // exception here is swallowed.
                Random.InitState(System.Environment.TickCount);
            }
            catch
            {

            }

            return rand;

        }
    }


    public static float GetParkingSpotSize(int currentlvl = -1)
    {
        if (currentlvl == -1)
            currentlvl = Var.currentLevel;


        // Same linear ramp as GetSideVehicleChance: start 4, end 3 and end level 11 give 3.5 at
        // level 6.
        if (currentlvl <= parkingSpotEndLevel)
        {
            return Mathf.Lerp(parkingSpotStartSize, parkingSpotEndSize, ((float)currentlvl - 1) / (parkingSpotEndLevel - 1));
        } else
        {
            // Beyond the end level, the end size is returned and also stored in
            // Var.parkingSpotSize.
            return Var.parkingSpotSize = parkingSpotEndSize;
        }
    }

    //Goal logic
    public static float GetPointsToBeatLevel(int currentLevel)
    {
        // Linear goal: startingGoal 100 and goalIncrease 50 give 100 at level 1 and 200 at level
        // 3.
        return startingGoal + (goalIncrease * (currentLevel - 1));
    }

    public static void GetPerfectScore()
    {
        Var.perfectStreak++;
    }

    public static void ResetStreak()
    {
        Var.perfectStreak = 0;
    }

    public static void ReduceMaxParkingSpotCount(int amount)
    {
    }

    public static void AddScore(int amount)
    {
        // Score changes outside an active game are ignored.
        if (GameLogic.gameState != GameState.InGame) return;

        Var.score += amount;

        // During autoplay the score still accumulates, but the UI label is not refreshed.
        if (GameLogic.autoPlay == false)
            The.gameUI.UpdateScore();
    }

    public static int GetParkingBonus(float baseVal, float level)
    {
        // Each level above 1 adds upgradePercentage of the base, and the result is truncated to
        // int. Base 100, 0.25 and level 3 give 150; level 1 returns the base.
        return (int)(baseVal * (1 + SayKit.gameConfig.upgradePercentage * (level - 1)));
    }

    public static void AddSpeed(float amount)
    {
        if (GameLogic.gameState != GameState.InGame) return;

        Var.carSpeed += amount;
        // Speed is capped at maxCarSpeed, which is 17 unless changed.
        Var.carSpeed = Mathf.Min(Var.maxCarSpeed, Var.carSpeed);
    }

    public static void ReduceParkingSpace(float amount)
    {
        if (GameLogic.gameState != GameState.InGame) return;

        Var.parkingSpaceBuffer -= amount;
        // The buffer never drops below 0.5.
        Var.parkingSpaceBuffer = Mathf.Max(.5f, Var.parkingSpaceBuffer);
    }


    #endregion

    #region SAVE & LOAD

    public static void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing save file.
        FileStream file = File.Create(Application.persistentDataPath + Var.dataPathString);

        GameData data = new GameData();

        data.hadSuccessfulLogin = Var.hadSuccessfulLogin;
        data.tutorialComplete = Var.tutorialComplete;
        data.stars = stars;
        data.currentLevel = currentLevel;
        data.bestScore = bestScore;
        data.currentLocationSpawnBonus = currentLocationSpawnBonus;
        // ToArray needs both lists to be non-null, so Load, ResetCarsList or ClearSave must have
        // run first.
        data.SavedCars = unlockedCars.ToArray();

        data.selectedCars = Var.selectedCars.ToArray();

        data.lossCount = Var.lossCount;
        data.luckyWheelSpins = Var.luckyWheelSpins;

        bf.Serialize(file, data);

        file.Close();
    }

    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + Var.dataPathString))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder limits deserialization to GameData, SaveCar and SaveCar arrays. Any other
            // type in the file makes Deserialize throw.
            bf.Binder = new SaveDataBinder();
            GameData data;
            using (FileStream file = File.Open(Application.persistentDataPath + Var.dataPathString, FileMode.Open))
            {
                data = (GameData)bf.Deserialize(file);
            }

            Var.hadSuccessfulLogin = data.hadSuccessfulLogin;
            Var.tutorialComplete = data.tutorialComplete;
            stars = data.stars;
            bestScore = data.bestScore;
            currentLevel = data.currentLevel;
            currentLocationSpawnBonus = data.currentLocationSpawnBonus;
            Var.unlockedCars = new List<SaveCar>();

            // Unknown car names are dropped, and owned counts are copied onto the matching player
            // cars.
            Var.unlockedCars = ValidateSavedCars(data.SavedCars);
            Var.selectedCars = ValidateSavedCars(data.selectedCars);


            Var.luckyWheelSpins = data.luckyWheelSpins;
            Var.lossCount = data.lossCount;

            // If no selected car survives validation, the selection falls back to the first
            // starting car with one copy.
            if (selectedCars.Count == 0)
            {
                Var.selectedCars.Add(new SaveCar(The.gameLogic.startingCars[0].carName, 1));
            }
        } else
        {
            // With no save file, the game starts with the starting cars unlocked and selected.
            ResetCarsList();
        }
    }

    /// <summary>
    /// Keeps only saved entries whose name matches a player car, in saved order, as new SaveCar
    /// copies. As a side effect it writes each saved carsOwned onto that VehicleSkin. A null or
    /// empty array yields an empty list, and a name listed twice is kept twice.
    /// </summary>
    static List<SaveCar> ValidateSavedCars(SaveCar[] cars)
    {
        List<SaveCar> output = new List<SaveCar>();

        if(cars != null)
        if (cars.Length > 0)
        {
            foreach (SaveCar item in cars)
            {
                foreach (VehicleSkin playerCar in The.gameLogic.playerCars)
                {
                    if (playerCar.carName == item.carName)
                    {
                        playerCar.carsOwned = item.carsOwned;
                        output.Add(new SaveCar(item.carName, item.carsOwned));
                        break;
                    }
                }
            }
        }
        return output;
    }

    public static void ClearSave()
    {
        // FileMode.Create truncates the file and writes a default GameData, whose car arrays are
        // null.
        using (Stream openFileStream = File.Open((Application.persistentDataPath + Var.dataPathString), FileMode.Create))
        {
            BinaryFormatter formatter = new BinaryFormatter();

            GameData data = new GameData();

            formatter.Serialize(openFileStream, data);
        }

        Var.tutorialComplete = false;
        Var.currentLevel = 1;
        Var.stars = 0;
        Var.bestScore = 0;
        Var.lossCount = 0;
        Var.luckyWheelSpins = 0;
        Var.currentLocationSpawnBonus = Var.locationSpawnBonus;
        ResetCarsList();

        // Overwrites the default file again, this time with the reset values and the starting car
        // lists.
        Var.Save();

    }

    public static void ResetCarsList()
    {
        // Two separate passes build distinct SaveCar objects, so editing an entry in one list
        // doesn't change the other. Every starting car ends up both unlocked and selected.
        unlockedCars = new List<SaveCar>();         
        foreach (VehicleSkin playerCar in The.gameLogic.startingCars)
        {
            unlockedCars.Add(new SaveCar(playerCar.carName, 1));
        }

        Var.selectedCars = new List<SaveCar>();
        foreach (VehicleSkin playerCar in The.gameLogic.startingCars)
        {
            Var.selectedCars.Add(new SaveCar(playerCar.carName, 1));
        }
    }

    #endregion

    #region Helper Methods

    public static VehicleSkin GetCar(string carName)
    {
        // Searches The.gameLogic.cars, not playerCars. The first name match wins, and null is
        // returned when nothing matches.
        foreach (VehicleSkin item in The.gameLogic.cars)
        {
            if (item.carName == carName)
                return item;
        }

        return null;
    }

    public static VehicleSkin GetCar(SaveCar saveCar)
    {
        foreach (VehicleSkin item in The.gameLogic.cars)
        {
            if (item.carName == saveCar.carName)
            {
                // Unlike the string overload, this writes the saved owned count onto the shared
                // VehicleSkin before returning it.
                item.carsOwned = saveCar.carsOwned;
                return item;         
            }
        }

        return null;
    }

    #endregion
}

//Only lets the save file types through when loading
sealed class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Matching uses the full type name only; the assembly name is ignored.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(GameData).FullName) return typeof(GameData);
        if (typeName == typeof(SaveCar).FullName) return typeof(SaveCar);
        if (typeName == typeof(SaveCar[]).FullName) return typeof(SaveCar[]);

        // Throwing here aborts deserialization in Load.
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

/// <summary>
/// Serialized pair of car name and owned count, the unit stored in both car lists and both save
/// arrays.
/// </summary>
[System.Serializable]
public class SaveCar
{
    public string carName;
    public int carsOwned;

    public SaveCar(string carName, int carsOwned)
    {
        this.carName = carName;
        this.carsOwned = carsOwned;
    }
}

/// <summary>
/// Serialized snapshot written by Save and read by Load. Its defaults match a fresh game, with
/// currentLocationSpawnBonus equal to the initial Var.locationSpawnBonus. Both car arrays stay null
/// until set.
/// </summary>
[System.Serializable]
public class GameData
{
    public bool hadSuccessfulLogin = false;
    public bool tutorialComplete = false;
    public int stars = 0;
    public float currentLocationSpawnBonus = 2000;
    public int currentLevel = 1;
    public int bestScore = 0;

    public int lossCount = 0;
    public int luckyWheelSpins = 0;

    public SaveCar[] SavedCars;
    public SaveCar[] selectedCars;
}
