/*
 * Settings data for one city: its name and location type, lighting colours, chunk prefabs,
 * roadside cars, illegal-parking objects, and road and crack materials, with no behaviour of its
 * own.
 */
using UnityEngine;

// The look and contents of one city
public class Environment : ScriptableObject
{
	public string levelName;
	public Location locationType;

	[Header("Lighting")]
	public Color parkingLineColor = Color.white;
	public Color ambientColor = Color.white;
	public float sunIntensity = 1f;
	public Color backgroundColor = Color.gray;

	[Header("Chunks")]
	public WorldChunk[] baseChunks;
	public WorldChunk[] crossChunks;

	[Header("Roadside")]
	public VehicleSkin[] npcCars;
	public IllegalParkingSpot[] specificIllegalObjects;

	[Header("Road")]
	public Material roadMaterial;
	public Mesh[] crackMeshes;
	public Material crackMaterial;
}
