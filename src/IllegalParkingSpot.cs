// Something standing where a car must not park (hydrant, bus stop, skip...)
public class IllegalParkingSpot : GameEntity
{
	public int spawnWeight = 10;
	public bool rotate = true;  // Faces the road on both sides
	public float size = 3f;     // Length along the street

	public float GetSize()
	{
		return size;
	}
}
