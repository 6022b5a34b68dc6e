// Obstacles that start to appear by the road from a given level on
[System.Serializable]
public class UnlockedIllegalParking
{
	public int unlockedAt; // Level
	public IllegalParkingSpot[] unlockedIllegalObjects;
}
