/*
 * Streams a road level ahead of the camera out of pooled entities. Start sizes parking spots and
 * applies the environment, which rebuilds every pool, and then RegenerateWorld lays out the
 * opening chunks and roadside pieces. From then on, LateUpdate adds one 10-unit chunk and one
 * roadside piece per side whenever the camera comes within range, and calls Loop on active pooled
 * entities. Each roadside piece is a real parking spot, a parked vehicle or an illegal object,
 * placed where the previous piece on that side ended and pushed past any road obstacle, with
 * fillers padding the gap. The pool getters hand out inactive members, so an object's active state
 * marks it as in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class World : MonoBehaviour
{
	[Header("Environment")]
	[Reorderable]
	public Environment[] environments; // All the environments that can spawn in the level
	public Light sunLight;
	public Material parkingLineMat;

	[Header("Prefabs")]
	public GeneratedObject[] obtrusiveSigns;
	public RoadPiece defaultRoadPiece; // Road piece without decorations

	public RoadPiece[] specialRoadPieces; // Road piece with decorations
	/// <summary>
	/// Lets Unity load values serialized under the name defaultIllegalParkingSpots into this field.
	/// These prefabs always join the illegal-object candidate list.
	/// </summary>
	[FormerlySerializedAs("defaultIllegalParkingSpots")]
	public IllegalParkingSpot[] defaultIllegalSpotsContents;
	/// <summary>
	/// An entry's objects join the candidate list once Var.currentLevel reaches its unlockedAt.
	/// </summary>
	public UnlockedIllegalParking[] unlockedIllegalParkingSpots;
	/// <summary>
	/// Each prefab is copied 10 times into spaceFillersPool, which FillSpace draws from.
	/// </summary>
	public IllegalParkingSpot[] spaceFillers;

	public VariableLengthTile bikeLane;
	public VariableLengthTile tramLane;
	public VariableLengthTile busLane;

	[Header("Physics")]
	public LayerMask solidLayers;

	public LayerMask liquidLayers;
	public LayerMask triggerLayers;

	[HideInInspector]
	public Environment currentEnvironment; // The current dynamic environment

	public static Environment previousEnvironment;
	/// <summary>
	/// Z of the next streamed chunk; it advances by 10 per chunk spawned in LateUpdate.
	/// </summary>
	internal float nextChunkSpawnPosition;
	/// <summary>
	/// Z where the next piece on each side starts; every spawn sets it to the placed piece's start
	/// plus its length.
	/// </summary>
	internal float lastLeftSidePosition;
	internal float lastRightSidePosition;
	internal RoadsideVehicle lastLeftSideVehicle;
	internal RoadsideVehicle lastRightSideVehicle;
	[HideInInspector]
	public SideLaneType leftLane;
	[HideInInspector]
	public SideLaneType rightLane;
	/// <summary>
	/// Z of the last real parking spot; the gap to it decides whether a new real spot may be
	/// considered.
	/// </summary>
	internal float lastParkingSpotPos;
	/// <summary>
	/// Grows by Var.realSpotChanceIncrease on each roadside piece far enough from the last real
	/// spot, and resets to the starting chance when a real spot spawns.
	/// </summary>
	internal float currentRealSpotChance;
	internal int roadsideCarCountdown;
	/// <summary>
	/// Chunks streamed since the last special road piece; it drives the special-piece odds in
	/// SpawnChunk.
	/// </summary>
	internal int roadPieceCount;

	private float sideLaneChance = 0.3f;       // Chance of spawning a side lane

	private const float spawnDistance = 35f;   // How far to spawn new objects in the distance
	private const float vehicleGap = 0.3f;     // Size difference between vehicles and parking spot (forcing a side out line)

	/// <summary>
	/// Lowered in RegenerateWorld to the smallest pooled filler size; FillSpace stops once the
	/// remaining gap is no longer larger.
	/// </summary>
	private float smallestFiller = 10f;


	[HideInInspector]
	public VehicleSkin randomSkin;

	// Track all global objects here
	internal List<WorldChunk> worldChunks = new List<WorldChunk>();
	internal List<Vehicle> vehicles = new List<Vehicle>();
	internal List<GeneratedObject> generatedObjects = new List<GeneratedObject>();
	internal List<ParkingSpot> activeParkingSpots = new List<ParkingSpot>();
	internal List<IllegalParkingSpot> illegalParkingSpots = new List<IllegalParkingSpot>();

	[HideInInspector]
	public List<VehicleSkin> playerCars = new List<VehicleSkin>(); // List of cars the player has driven since last level completion
	/// <summary>
	/// Used to shuffle fillers in FillSpace.
	/// </summary>
	System.Random r = new System.Random();

	// Object pool
	internal List<GameEntity> pooledObjects = new List<GameEntity>();
	/// <summary>
	/// chunkPool holds both base and cross chunks, and roadPiecePool holds both special and default
	/// pieces; the typed lists below are what the getters actually search.
	/// </summary>
	internal List<WorldChunk> chunkPool = new List<WorldChunk>();
	internal List<WorldChunk> baseChunkPool = new List<WorldChunk>();
	internal List<WorldChunk> crossChunkPool = new List<WorldChunk>();
	internal List<RoadPiece> roadPiecePool = new List<RoadPiece>();
	internal List<RoadPiece> defaultRoadPiecePool = new List<RoadPiece>();
	internal List<RoadPiece> specialRoadPiecePool = new List<RoadPiece>();
	internal List<ParkingSpot> parkingSpotPool = new List<ParkingSpot>();
	internal List<IllegalParkingSpot> illegalParkingSpotPool = new List<IllegalParkingSpot>();
	internal List<IllegalParkingSpot> spaceFillersPool = new List<IllegalParkingSpot>();
	internal List<RoadsideVehicle> roadsideVehiclePool = new List<RoadsideVehicle>();

	void Awake()
	{
		// Registers this instance so chunks and other code reach it through The.world.
		The.world = this;
		playerCars = new List<VehicleSkin>();
	}

	void Start()
	{
		// RegenerateWorld must run last because it needs the parking spot size and the pools that
		// SetEnvironment builds.
		Var.parkingSpotSize = Var.GetParkingSpotSize();
		SetEnvironment(GetCurrentEnvironment());
		Var.sideVehicleChance = Var.GetSideVehicleChance();
		RegenerateWorld();
	}

	void LateUpdate()
	{
		float camZ = The.camera.transform.position.z;
		// Example: camera z 20.7 floors to 20, so a chunk spawns if nextChunkSpawnPosition is
		// below 20 + 35 + 15 = 70; at 65 it spawns there and the position moves to 75. At most one
		// chunk per frame is added.
		float envZ = Mathf.Floor(camZ);

		// World Chunks
		if (envZ + spawnDistance + 15 > nextChunkSpawnPosition)
		{
			SpawnChunk(new Vector3(0, 0, nextChunkSpawnPosition), true);
			nextChunkSpawnPosition += 10;
		}

		// Left side
		if (camZ + spawnDistance - 5 > lastLeftSidePosition)
		{
			// Outside the tutorial a real spot is always allowed. During it, the left side may
			// offer one only before either tutorial park.
			SpawnRoadSidePiece(ParkDirection.Left, true, !Var.TutorialActive() || (Var.TutorialActive() && !The.gameLogic.tutorialParkedLeft && !The.gameLogic.tutorialParkedRight));
		}

		// Right side
		if (camZ + spawnDistance - 5 > lastRightSidePosition)
		{
			// During the tutorial the right side offers a real spot only after the left park and
			// before the right one.
			SpawnRoadSidePiece(ParkDirection.Right, true, !Var.TutorialActive() || (Var.TutorialActive() && The.gameLogic.tutorialParkedLeft && !The.gameLogic.tutorialParkedRight));
		}

		// Handle object pool
		foreach (GameEntity entity in pooledObjects)
		{
			if (entity == null || !entity.gameObject.activeSelf)
			{
				continue;
			}
			entity.Loop();
		}
	}

	List<IllegalParkingSpot> GenerateIllegalParkingSpotList()
	{
		// Duplicates are kept, so a prefab listed twice gets twice as many pool copies in
		// RebuildObjectPool.
		List<IllegalParkingSpot> list = new List<IllegalParkingSpot>(defaultIllegalSpotsContents);

		foreach (UnlockedIllegalParking unlocked in unlockedIllegalParkingSpots)
		{
			if (Var.currentLevel >= unlocked.unlockedAt)
			{
				list.AddRange(unlocked.unlockedIllegalObjects);
			}
		}

		list.AddRange(currentEnvironment.specificIllegalObjects);

		return list;
	}

	public Environment GetCurrentEnvironment(int levelOffset = 0)
	{
		// Example: with 5 levels per environment, level 12 gives (12 - 1) / 5 = 2, so it uses
		// environments[2 % length]. Levels past the last environment wrap to the first.
		int enviIndex = (Var.currentLevel + levelOffset - 1) / Var.levelsInEnvironment;
		int envi = Mathf.Clamp(enviIndex % environments.Length, 0, environments.Length);
		return environments[envi];
	}

	// Spawns and sets all the obstacles at the start of a level, do last in the start method
	public void RegenerateWorld()
	{
		// Resets spawn counters so a new level starts with fresh odds.
		roadsideCarCountdown = 15;
		roadPieceCount = 0;
		currentRealSpotChance = Var.realSpotStartingChance;
		lastLeftSideVehicle = null;
		lastRightSideVehicle = null;

		// World chunks
		for (int i = 1; i < 5; i++)
		{
			SpawnChunk(new Vector3(0, 0, spawnDistance - (i * 10)));
		}
		nextChunkSpawnPosition = spawnDistance;

		// Reads the pool, so the pool must already have been rebuilt by SetEnvironment.
		foreach (IllegalParkingSpot spot in spaceFillersPool)
		{
			if (spot.GetSize() < smallestFiller)
			{
				smallestFiller = spot.GetSize();
			}
		}

		// Side pieces
		for (int i = 1; i < 12; i++)
		{
			SpawnRoadSidePiece(ParkDirection.Left, false, false);
			SpawnRoadSidePiece(ParkDirection.Right, false, false);
		}
	}

	void SpawnRoadSidePiece(ParkDirection dir, bool countForParking, bool canSpawnParkingSpot)
	{
		// True only while the tutorial is in active play; it then bypasses the spot-chance roll.
		bool overrideForTutorial = Var.TutorialActive() && GameLogic.gameState == GameState.InGame;

		// The left side sits at negative x, mirrored across the road centre.
		float directionMod = 1;
		if (dir == ParkDirection.Left)
		{
			directionMod = -1;
		}
		float lastPos = lastRightSidePosition;
		if (dir == ParkDirection.Left)
		{
			lastPos = lastLeftSidePosition;
		}
		Vector3 pos = new Vector3(Var.roadWidth * directionMod, 0, lastPos);

		// The required gap is rolled again on every call, between Var.minParkingSpotDist and
		// Var.minMaxParkingSpotDist.
		bool canSpaceCheck = pos.z - lastParkingSpotPos > UnityEngine.Random.Range(Var.minParkingSpotDist, Var.minMaxParkingSpotDist);
		if (canSpaceCheck)
		{
			currentRealSpotChance += Var.realSpotChanceIncrease;
		}

		// An autoplaying player never gets real spots.
		if (!The.player || !The.player.autoPlay)
		{
			// Real parking spots
			if (canSpawnParkingSpot )
			{
				// Skipped while a tutorial spot is still pending, and before
				// Var.firstParkingSpotDist.
				if (!The.gameLogic.tutorialParkingSpot && pos.z > Var.firstParkingSpotDist && canSpaceCheck)
				{
					if (UnityEngine.Random.value < currentRealSpotChance || overrideForTutorial)
					{
						var result = SpawnParkingSpot(pos, dir);
						if (result)
						{
							// Add tutorial arrow
							if (overrideForTutorial || Var.currentLevel == 1)
							{
								// The arrow's x scale takes the sign of the spot's x, mirroring it
								// for the left side.
								result.tutorialObject = Instantiate(The.resources.prefabs.parkingTutorialArrow, result.transform);
								result.tutorialObject.localScale = new Vector3(Mathf.Sign(result.transform.position.x), 1, 1);
								if (overrideForTutorial)
								{
									The.gameLogic.tutorialParkingSpot = result;
								}
							}
						}
						return;
					}
				}
			}
		}

		// Generate a fake parking spot (filled)
		if (UnityEngine.Random.value < Var.sideVehicleChance)
		{
			SpawnVehicle(pos, dir);
		}
		else
		{
			SpawnIllegalParkingSpot(pos, dir);
		}
	}

	/// <summary>
	/// Returns the road of the first listed chunk whose obstacle z range overlaps pos.z ± scale.z
	/// on the side where pos lies, or null. A negative road x scale mirrors the road, which swaps
	/// which side counts as left. Example: road at z 40 with obstacle 2..8 and size 3: pos.z 38
	/// gives 41 &gt; 42 false, so no hit; pos.z 40 gives 43 &gt; 42 and 37 &lt; 48, so a hit.
	/// </summary>
	RoadPiece TestObstacle(Vector3 pos, Vector3 scale)
	{
		foreach (WorldChunk chunk in worldChunks)
		{
			if (chunk.road)
			{
				if (pos.z + scale.z > chunk.road.transform.position.z + chunk.road.obstacleStart)
				{
					if (pos.z - scale.z < chunk.road.transform.position.z + chunk.road.obstacleEnd)
					{
						if (!((chunk.road.obstacleLeft && pos.x * Mathf.Sign(chunk.road.transform.localScale.x) < 0) || 
							(chunk.road.obstacleRight && pos.x * Mathf.Sign(chunk.road.transform.localScale.x) > 0)))
						{
							continue;
						}
						return chunk.road;
					}
				}
			}
		}
		return null;
	}

	public void SpawnChunk(Vector3 pos, bool possibleSpecialRoadPiece = false)
	{
		// Taken from the pool without being created; if it is swapped for a special piece below,
		// it stays inactive and free.
		RoadPiece road = GetRandomRoadPiece(RoadType.Normal, pos);

		if (possibleSpecialRoadPiece)
		{
			roadPieceCount++;
			// Odds rise with the count: 4 needs value > 0.5 (50%), 5 needs > 0.4 (60%), and at 9
			// or more it always passes.
			if (roadPieceCount > 3 && UnityEngine.Random.value * 10f > (9f - roadPieceCount))
			{
				roadPieceCount = 0;
				// Special road piece
				if (!Var.TutorialActive())
				{
					if (The.world.specialRoadPieces != null && The.world.specialRoadPieces.Length > 0)
					{
						road = GetRandomRoadPiece(RoadType.Special, pos);
					}

					// Set the lane
					if (road != null && road.type == ChunkType.Cross)
					{
						if (leftLane == SideLaneType.None && UnityEngine.Random.value < sideLaneChance)
						{
							leftLane = (SideLaneType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(SideLaneType)).Length);
						}
						else
						{
							leftLane = SideLaneType.None;
						}

						if (leftLane == SideLaneType.None)
						{
							if (rightLane == SideLaneType.None && UnityEngine.Random.value < sideLaneChance)
							{
								rightLane = (SideLaneType)UnityEngine.Random.Range(0, Enum.GetValues(typeof(SideLaneType)).Length);
							}
							else
							{
								rightLane = SideLaneType.None;
							}
						}
					}
				}
			}
		}
		if (road != null)
		{
			// The chunk pool matching the road's type is searched, and the road is then moved onto
			// the chosen chunk's position and rotation. If no chunk is free, the road stays
			// unlinked, and TestObstacle cannot see it.
			road.Create(pos, Quaternion.identity);

			var chunk = GetRandomChunk(road.type, pos);
			if (chunk != null)
			{
				chunk.road = road;
				road.Create(chunk.transform.position, chunk.transform.rotation);
			}
		}
	}

	/// <summary>
	/// Returns null when every pooled vehicle is in use.
	/// </summary>
	RoadsideVehicle SpawnVehicle(Vector3 pos, ParkDirection dir)
	{
		RoadsideVehicle vehicle = GetRandomVehicle(pos);
		if (vehicle == null)
		{
			return null;
		}

		pos = AdjustPosForObstacle(pos, Var.parkingSpotSize, dir);

		// Generate a random vehicle
		vehicle.transform.localPosition = pos;
		if (dir == ParkDirection.Left)
		{
			vehicle.transform.rotation = Quaternion.Euler(0,180,0);
		}
		else
		{
			vehicle.transform.rotation = Quaternion.identity;
		}
		// The integer Range overload adds a yaw of -4 to 3 degrees.
		vehicle.transform.rotation *= Quaternion.Euler(0, UnityEngine.Random.Range(-4, 4), 0);

		// Generate the illegal parking spot
		var spot = GetParkingSpot(pos);
		// The spot under the vehicle is marked illegal and parked, so it cannot be used.
		spot.type = ParkingSpot.Type.Illegal;
		spot.parked = true;
		spot.parkingLines.SetActive(true);

		switch (dir)
		{
			case ParkDirection.Left:
				lastLeftSideVehicle = vehicle;
				lastLeftSidePosition = vehicle.transform.position.z + Var.parkingSpotSize;
				break;
			case ParkDirection.Right:
				lastRightSideVehicle = vehicle;
				lastRightSidePosition = vehicle.transform.position.z + Var.parkingSpotSize;
				break;
		}

		return vehicle;
	}

	ParkingSpot SpawnParkingSpot(Vector3 pos, ParkDirection dir)
	{
		// Each real spot restarts the chance build-up.
		currentRealSpotChance = Var.realSpotStartingChance;
		VehicleSkin skin = The.gameLogic.GetNextCar(Var.unlockedCars.ToArray());
		if (randomSkin)
		{
			skin = The.player.skin;
		}
		
		// The spot may be pushed past an obstacle, and lastParkingSpotPos records the adjusted z.
		pos = AdjustPosForObstacle(pos, Var.parkingSpotSize, dir);

		var spot = GetParkingSpot(pos);
		spot.SwitchType(ParkingSpot.Type.Normal);
		spot.parked = false;
		spot.name += skin.carName;
		spot.parkingLines.SetActive(true);

		if (randomSkin == null)
		{
			playerCars.Add(skin);
		}
		randomSkin = null;

		lastParkingSpotPos = pos.z;
		switch (dir)
		{
			case ParkDirection.Left:
				lastLeftSidePosition = pos.z + Var.parkingSpotSize;
				break;
			case ParkDirection.Right:
				lastRightSidePosition = pos.z + Var.parkingSpotSize;
				break;
		}

		return spot;
	}

	ParkingSpot SpawnIllegalParkingSpot(Vector3 pos, ParkDirection dir)
	{
		// A weighted pick among pooled illegal objects not yet created.
		var illegalSpot = GetNextObstacle(illegalParkingSpotPool.ToArray());
		pos = AdjustPosForObstacle(pos, illegalSpot.GetSize(), dir);

		// Generate the illegal parking spot
		illegalSpot.Create(pos + new Vector3(0, 0, Mathf.Max(0, (illegalSpot.GetSize() - Var.parkingSpotSize) / 2f)), Quaternion.identity);

		// Add the parking spot
		ParkingSpot spot = GetParkingSpot(pos);
		spot.parked = false;
		spot.name = "ParkingSpot" + illegalSpot.name;
		// Lines are hidden when the object does not match a standard spot.
		if (illegalSpot.GetSize() != Var.parkingSpotSize)
		{
			spot.parkingLines.SetActive(false);
		}

		switch (dir)
		{
			case ParkDirection.Left:
				lastLeftSidePosition = pos.z + illegalSpot.GetSize();
				if (illegalSpot.rotate)
				{
					illegalSpot.transform.rotation = Quaternion.Euler(0, 180, 0);
				}
				break;
			case ParkDirection.Right:
				lastRightSidePosition = pos.z + illegalSpot.GetSize();
				if (illegalSpot.rotate)
				{
					illegalSpot.transform.rotation = Quaternion.identity;
				}
				break;
		}

		spot.SwitchType(ParkingSpot.Type.Illegal);

		return spot;
	}

	/// <summary>
	/// A weighted random pick over members whose created flag is false. Example: free weights 1 and
	/// 3 give total 4 and a roll in 0..3, where 0 picks the first and 1–3 the second. When nothing
	/// is free the total is 0 and the method returns null.
	/// </summary>
	public IllegalParkingSpot GetNextObstacle(IllegalParkingSpot[] spotsContents)
	{
		// Get total weights
		int totalWeights = 0;
		foreach (IllegalParkingSpot spot in spotsContents)
		{
			if (!spot.created)
			{
				totalWeights += spot.spawnWeight;
			}
		}

		int cumulativeWeight = 0;

		// Get random number between 0 and total weights
		int rand = UnityEngine.Random.Range(0, totalWeights);
		foreach (IllegalParkingSpot spot in spotsContents)
		{
			if (!spot.created)
			{
				cumulativeWeight += spot.spawnWeight;

				if (rand < cumulativeWeight)
				{
					return spot;
				}
			}
		}

		return null;
	}

	GameObject SpawnCurbPiece(Vector3 pos)
	{
		return null;
	}

	/// <summary>
	/// If the piece overlaps an obstacle, any gap before the obstacle is filled, and the piece is
	/// moved to the obstacle's end. Example: pos z 30 against an obstacle at 34..40 fills 30..34
	/// and returns z 40.
	/// </summary>
	Vector3 AdjustPosForObstacle(Vector3 pos, float size, ParkDirection dir)
	{
		RoadPiece road = TestObstacle(pos, new Vector3(1, 1, size));
		if (road)
		{
			if (pos.z < road.transform.position.z + road.obstacleStart)
			{
				FillSpace(pos, road.transform.position + new Vector3(0, 0, road.obstacleStart), dir);
			}

			pos.z = Math.Max(pos.z, road.transform.position.z + road.obstacleEnd);
		}
		return pos;
	}

	public void FillSpace(Vector3 start, Vector3 end, ParkDirection dir )
	{
		// The gap is widened by half a spot at the start and 0.5 at the end.
		start.z -= Var.parkingSpotSize / 2f;
		end.z += 0.5f;

		float diff = end.z - start.z;
		Vector3 current = start;

		// Each pass shuffles the fillers and places the first inactive one shorter than the
		// remaining gap, centred within it. The loop stops when none fits. Example: spot size 5
		// and gap 30..34 become 27.5..34.5, a diff of 7; a filler of size 4 is centred at 29.5,
		// leaving 3, and with smallestFiller 3 the loop ends.
		while (diff > smallestFiller)
		{
			var choices = spaceFillersPool.OrderBy(x => r.Next());
			bool placed = false;
			
			foreach (IllegalParkingSpot filler in choices)
			{
				// The check to stop it from spawning inside itself
				if (filler.GetSize() < diff && !filler.gameObject.activeSelf)
				{
					current += new Vector3(0, 0, filler.GetSize() / 2f);
					filler.Create(current, Quaternion.identity);
					current += new Vector3(0, 0, filler.GetSize() / 2f);
					diff -= filler.GetSize();

					switch (dir)
					{
						case ParkDirection.Left:
							filler.transform.rotation = Quaternion.Euler(0, 180, 0);
							break;
						case ParkDirection.Right:
							filler.transform.rotation = Quaternion.identity;
							break;
					}
					placed = true;
					break;
				}
			}

			if (!placed)
			{
				break;
			}
		}
	}
    public void SetEnvironment(Environment env)
    {
		currentEnvironment = env;
		parkingLineMat.color = env.parkingLineColor;
		sunLight.color = env.ambientColor;
		sunLight.intensity = env.sunIntensity;
		The.camera.cam.backgroundColor = env.backgroundColor;

		// Tracking lists are emptied and every pooled entity is killed before the pools are
		// destroyed and refilled.
		worldChunks.Clear();
		vehicles.Clear();
		generatedObjects.Clear();
		activeParkingSpots.Clear();
		illegalParkingSpots.Clear();

		foreach (GameEntity entity in pooledObjects)
		{
			entity.Kill();
		}
		
		RebuildObjectPool();
		previousEnvironment = currentEnvironment;
	}

	public void RebuildObjectPool()
	{
		if (currentEnvironment == null)
			return;

		ClearObjectPool();
		if (GameEntity.pool == null)
		{
			GameEntity.pool = new GameObject("ObjectPool").transform;
		}

		// Seven copies of each base chunk, cross chunk and special piece, plus one default piece
		// per round, giving seven default pieces.
		for (int i = 0; i < 7; i++)
		{
			foreach (WorldChunk prefab in currentEnvironment.baseChunks)
			{
				WorldChunk obj = Instantiate(prefab, GameEntity.pool);
				baseChunkPool.Add(obj);
				chunkPool.Add(obj);
			}

			foreach (WorldChunk prefab in currentEnvironment.crossChunks)
			{
				WorldChunk obj = Instantiate(prefab, GameEntity.pool);
				crossChunkPool.Add(obj);
				chunkPool.Add(obj);
			}

			foreach (RoadPiece prefab in specialRoadPieces)
			{
				RoadPiece obj = Instantiate(prefab, GameEntity.pool);
				specialRoadPiecePool.Add(obj);
				roadPiecePool.Add(obj);
			}

			var obj2 = Instantiate(defaultRoadPiece, GameEntity.pool);
			defaultRoadPiecePool.Add(obj2);
			roadPiecePool.Add(obj2);
		}

		for (int i = 0; i < 50; i++)
		{
			ParkingSpot obj = Instantiate(The.resources.prefabs.parkingSpot, GameEntity.pool);
			parkingSpotPool.Add(obj);
		}

		for (int i = 0; i < 10; i++)
		{
			foreach (VehicleSkin prefab in currentEnvironment.npcCars)
			{
				RoadsideVehicle obj = Instantiate(The.resources.prefabs.roadsideVehicle, GameEntity.pool);
				obj.GenerateSkin(prefab);
				roadsideVehiclePool.Add(obj);
			}
		}
		// The candidate list is rebuilt here, so level unlocks take effect on each rebuild.
		illegalParkingSpots = GenerateIllegalParkingSpotList();
		foreach (IllegalParkingSpot illegal in illegalParkingSpots)
		{
			for (int i = 0; i < 15; i++)
			{
				IllegalParkingSpot obj = Instantiate(illegal, GameEntity.pool);
				illegalParkingSpotPool.Add(obj);
			}
		}

		foreach (IllegalParkingSpot filler in spaceFillers)
		{
			for (int i = 0; i < 10; i++)
			{
				IllegalParkingSpot obj = Instantiate(filler, GameEntity.pool);
				spaceFillersPool.Add(obj);
			}
		}

		// Setup then Kill leaves every entity prepared but inactive, which is what makes it
		// available to the getters.
		foreach (GameEntity entity in pooledObjects)
		{
			entity.Setup();
			entity.Kill();
		}
	}

	public void ClearObjectPool()
	{
		foreach (GameEntity entity in pooledObjects)
		{
			// Entries already destroyed are skipped.
			if (entity != null)
				Destroy(entity.gameObject);
		}

		pooledObjects.Clear();
		chunkPool.Clear();
		baseChunkPool.Clear();
		crossChunkPool.Clear();
		roadPiecePool.Clear();
		defaultRoadPiecePool.Clear();
		specialRoadPiecePool.Clear();
		parkingSpotPool.Clear();
		illegalParkingSpotPool.Clear();
		spaceFillersPool.Clear();
		roadsideVehiclePool.Clear();
	}

	RoadsideVehicle GetRandomVehicle(Vector3 position)
	{
		if (!currentEnvironment)
		{
			return null;
		}
		RoadsideVehicle vehicle = null;
		List<RoadsideVehicle> Works = new List<RoadsideVehicle>();

		foreach (RoadsideVehicle go in roadsideVehiclePool)
		{
			if (go != null && !go.gameObject.activeSelf)
			{
				Works.Add(go);
			}
		}
		if (Works.Count > 0)
		{
			// Picks uniformly among inactive vehicles, refreshes the palette UV, then creates the
			// vehicle.
			vehicle = Works[UnityEngine.Random.Range(0, Works.Count)];
			if (vehicle != null)
			{
				vehicle.skin.paletteUv = vehicle.skin.GetPaletteUV();
				vehicle.Create(position, Quaternion.identity);
			}
			return vehicle;
		}

		return null;
	}

	RoadPiece GetRandomRoadPiece(RoadType type, Vector3 position)
	{
		if (!currentEnvironment)
		{
			return null;
		}

		List<RoadPiece> pool = defaultRoadPiecePool;
		if (type == RoadType.Special)
		{
			pool = specialRoadPiecePool;
		}

		// Not activated; SpawnChunk calls Create itself.
		return (RoadPiece)GetPooledObject(pool.Cast<GameEntity>().ToList(), true, position, false);
	}

	WorldChunk GetRandomChunk(ChunkType type, Vector3 position)
	{
		if (!currentEnvironment)
		{
			return null;
		}

		List<WorldChunk> pool = baseChunkPool;
		if (type == ChunkType.Cross)
		{
			pool = crossChunkPool;
		}

		return (WorldChunk)GetPooledObject(pool.Cast<GameEntity>().ToList(), true, position, true);
	}

	ParkingSpot GetIllegalParkingSpot(Vector3 position)
	{
		return (ParkingSpot)GetPooledObject(illegalParkingSpotPool.Cast<GameEntity>().ToList(), false, position, false);
	}
	ParkingSpot GetParkingSpot(Vector3 position)
	{
		// Takes the first inactive spot in pool order and creates it.
		return (ParkingSpot)GetPooledObject(parkingSpotPool.Cast<GameEntity>().ToList(), false, position);
	}

	/// <summary>
	/// Returns null for an empty pool or when nothing is free. The random mode picks uniformly
	/// among inactive members, the other mode takes the first inactive one. Position is set before
	/// Create.
	/// </summary>
	GameEntity GetPooledObject(List<GameEntity> pool, bool random, Vector3 position, bool activate = true)
	{
		GameEntity go = null;
		
		if (pool == null || pool.Count == 0)
		{
			return null;
		}

		if (random)
		{
			List<GameEntity> works = new List<GameEntity>();
			foreach (GameEntity GO in pool)
			{
				if (GO != null && !GO.gameObject.activeSelf)
				{
					works.Add(GO);
				}
			}

			if (works.Count > 0)
			{
				go = works[UnityEngine.Random.Range(0, works.Count)];
			}
			
		}
		else
		{
			foreach (GameEntity GO in pool)
			{
				if (!GO.gameObject.activeSelf)
				{
					go = GO;
					break;
				}
			}
		}

		if (go != null)
		{
			go.transform.position = position;

			if (activate)
			{
				go.Create();
			}
		}
		return go;
	}

	/// <summary>
	/// Statically batch all child game objects that are static
	/// </summary>
	public void Batch()
	{
		BatchChildren(gameObject);
	}

	public void BatchChildren(GameObject parent)
	{
		List<GameObject> staticGameObjects = new List<GameObject>();
		// Includes inactive children. Objects tagged Animated are left out.
		MeshRenderer[] renderers = parent.GetComponentsInChildren<MeshRenderer>(true);

		foreach (MeshRenderer r in renderers)
		{
			if (r.gameObject.isStatic && r.gameObject.tag != "Animated")
			{
				staticGameObjects.Add(r.gameObject);
			}
		}

		// Combined objects are batched under parent as the root.
		StaticBatchingUtility.Combine(staticGameObjects.ToArray(), parent);
	}
}
