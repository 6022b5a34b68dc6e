using UnityEngine;

// One car: its data and its model (a child of the car prefab)
public class VehicleSkin : MonoBehaviour
{
	public string carName;
	public CarRarity rarity;
	public Location homeLocation;
	public GameObject model;
	public float vehicleLength = 4f;
	public BoxCollider boxCollider;
	public AudioGroup tireStrechGroup;
	public Color color = Color.white;
	public Vector2 paletteUv;

	[HideInInspector]
	public int carsOwned = 1;

	public CarRarity GetCarRarity()
	{
		return rarity;
	}

	public int GetParkingBonus(int carsOwned = -1)
	{
		if (carsOwned == -1)
		{
			carsOwned = this.carsOwned;
		}
		return Var.GetParkingBonus(GetBaseParkingBonus(), carsOwned);
	}

	// What one more car of this kind adds to the bonus
	public int GetParkingBonusIncrease()
	{
		return GetParkingBonus(carsOwned + 1) - GetParkingBonus();
	}

	public Vector2 GetPaletteUV()
	{
		return new Vector2(Random.value, paletteUv.y);
	}

	float GetBaseParkingBonus()
	{
		switch (rarity)
		{
			case CarRarity.Rare: return SayKit.gameConfig.rareParkBonus;
			case CarRarity.Epic: return SayKit.gameConfig.epicParkBonus;
			case CarRarity.Legendary: return SayKit.gameConfig.legendaryParkBonus;
			default: return SayKit.gameConfig.commonParkBonus;
		}
	}
}
