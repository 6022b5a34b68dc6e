/// <summary>
/// Holds shared game enumerations and one leaderboard id constant. No member has an explicit
/// number, so each value follows its order from 0. Inserting or reordering members therefore
/// changes the meaning of any values already stored as numbers.
/// </summary>
public enum CarRarity
{
	Common,
	Rare,
	Epic,
	Legendary

}

public enum ChunkType
{
	Straight,
	Cross
}
public enum FadeGoal
{
    Black,
    Game
}
public static class GPGSIds
{
	public const string leaderboard_best_level = "LEADERBOARD_ID_PLACEHOLDER";
}

public enum GameOverType
{
	Lose,
	Win
}


public enum GameState
{
	MainMenu,
	InGame,
	GameOver,
	Revive
}
/// <summary>
/// None comes first, so a default Location means no city.
/// </summary>
public enum Location
{
	None,
	London,
	NewYork,
	Tokyo,
	Cairo,
	HongKong,
	Sydney,
	Havana,
	Berlin,
	Bangkok
	
}
public enum LoseType
{
	None,
	Crash,
	IllegalPark,
	DidntPark,
	NoCarsLeft
}
public enum MessageState
{
	OK,
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}

public enum NotificationIcon
{
	Bell,
	Clock,
	Event,
	Heart,
	Message,
	Star
}
public enum ParkDirection
{
	Left,
	Right
}
public enum ParkingSpotSize
{
	ExtraSmall,
	Small,
	Regular,
	Large
	
}
/// <summary>
/// None is 0, so a default PowerUp means no power-up is active.
/// </summary>
public enum PowerUp
{
	None,
	ParkingAssist,
	FriendlyCops,
	SmallerFines,
	ExtraValue,
	BiggerBase
}
public enum RoadType
{
	Normal,
	Special
}
public enum SideLaneType
{
	None,
	Bike,
	Tram,
	Bus
}
