using UnityEngine;

// A car in the world; its look is a VehicleSkin instance under it
public class Vehicle : GameEntity
{
	public enum State { Idle, Driving, Parking, Parked, Crashed }

	public VehicleSkin skin;

	internal State state;

	public void GenerateSkin(VehicleSkin prefab)
	{
		if (skin)
		{
			Destroy(skin.gameObject);
		}
		skin = Instantiate(prefab, transform);
		skin.transform.localPosition = Vector3.zero;
		skin.transform.localRotation = Quaternion.identity;
	}

	public override void Create()
	{
		base.Create();
		The.world.vehicles.Add(this);
	}

	public override void Kill()
	{
		base.Kill();
		The.world.vehicles.Remove(this);
	}
}
