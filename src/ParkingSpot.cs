using UnityEngine;

// A place by the road, centred on its position and Var.parkingSpotSize long
public class ParkingSpot : GameEntity
{
	public enum Type { Normal, Illegal }

	public Type type;
	public GameObject parkingLines;

	internal bool parked;         // Holds a car
	internal bool passed;         // The player drove past it
	internal Transform tutorialObject;
	internal VehicleSkin parkedCar;

	internal bool IsFree { get { return type == Type.Normal && !parked; } }

	public override void Create()
	{
		base.Create();
		passed = false;
		The.world.activeParkingSpots.Add(this);
	}

	public override void Kill()
	{
		base.Kill();
		The.world.activeParkingSpots.Remove(this);
		if (The.gameLogic.tutorialParkingSpot == this)
		{
			The.gameLogic.tutorialParkingSpot = null; // Passed by: the next one can come
		}
		if (tutorialObject)
		{
			Destroy(tutorialObject.gameObject);
		}
		if (parkedCar)
		{
			Destroy(parkedCar.gameObject);
		}
	}

	public void SwitchType(Type newType)
	{
		type = newType;
	}
}
