/// <summary>
/// Serializable set of gameplay tuning values with inline defaults. It holds no logic, so each
/// value only means what the code that reads it makes of it, and serialized data can replace any
/// default.
/// </summary>
[System.Serializable]
public class SayKitGameConfig
{
    /// <summary>
    /// These three fields have no initializer, so they stay at zero unless serialized data supplies
    /// them, unlike illegalParkingSpotRandomMax, which defaults to 0.8.
    /// </summary>
    public int mainMenuLuckyWheelLossCount;
    public float illegalParkingSpotStartPercent;
    public float illegalParkingSpotRandomMin;

    // Wall Update
    public float maxSpeedIncrease = 5;
    /// <summary>
    /// If this rate is applied linearly, 5 / 0.0266 gives about 188 points before maxSpeedIncrease
    /// is reached.
    /// </summary>
    public float speedIncreasePerPoint = 0.0266f;
    public float locationCarMultiplier = 1;

    //Revive
    public float reviveTreshold = 0.3f;
    public float revivePointsTreshold = 100;
    public int reviveAmount = 1;

    public int rateLevel = 1;
    public int levelsInEnvironment = 1;
    public int luckyWheelStarsNeeded = 3;
    public int parkingsAllowed = 10;

    public float minParkingSpotDist = 12.5f;
    public float minMaxParkingSpotDist = 25;
    public float firstParkingSpotDist = 20;

    public float realSpotStartingChance = 0.2f;
    public float realSpotChanceIncrease = 0.05f;
    public float mainMenuLuckyWheelChance = 1;
    public float sideVehicleChance = 0.2f;

    public bool showTutorialPopup = true;
    public bool inGameTutorialEnabled = true;

    public float badParkingLevel = 20;
    public float illegalParkingSpotEndPercent = 0.6f;
    public int illegalParkingSpotEndLevel = 20;
    public float illegalParkingSpotRandomMax = 0.8f;

    //park spot size
    public float parkingSpotStartSize = 4.5f;
    /// <summary>
    /// With the defaults, the spot size shrinks by 1.85 units from the start size to the end size.
    /// </summary>
    public float parkingSpotEndSize = 2.65f;
    public int parkingSpotEndLevel = 20;

    //goals increase
    public int startingGoal = 100;
    public int goalIncrease = 50;
    public bool canPassParkingSpots = true;

    public int additionalReviveCars = 3;

    //gatcha
    public int commonCarSpawnWeight = 1500;
    public int rareCarSpawnWeight = 500;
    public int epicCarSpawnWeight = 200;
    public int legendaryCarSpawnWeight = 100;
    public int commonParkBonus = 20;
    public int rareParkBonus = 30;
    public int epicParkBonus = 60;
    public int legendaryParkBonus = 100;
    public float upgradePercentage = 0.3f;

    public float perfectParkScoreMultiplier = 2;
}
