// The game's assets, as the project would hold them: cars, environments, street pieces, effects and interface
// prefabs. They are made once, like assets, and survive scene loads; art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Everything Make builds is kept in these static fields, so every later SetUp and every scene
/// build hands out the same objects. SetUp(World) and SetUp(ResourceManager) read these fields, so
/// they must run after Make or they find them null.
/// </summary>
static class Content
{
    /// <summary>
    /// cars is the same array as playerCars. startingCars and luckyWheelStartingSkins hold some of
    /// the same six skin objects, so a change to one skin shows in every list that holds it.
    /// </summary>
    public static VehicleSkin[] startingCars, playerCars, cars, luckyWheelStartingSkins, npcCars;
    public static Environment[] environments;
    public static GameObject copModel;
    static ResourceManager.Prefabs prefabs;
    static ResourceManager.Sounds sounds;
    static RoadPiece road, roadWorks;
    static IllegalParkingSpot[] illegalSpots, fillers;

    public static void Make()
    {
        // playerCars serves as the done-mark. GameScene.Build calls Make on every build, and every
        // call after the first returns here, so the objects made the first time are kept.
        if (playerCars != null) return;
        var hatchback = Car("Hatchback", CarRarity.Common, Location.London, 3.6f);
        var sedan = Car("Sedan", CarRarity.Common, Location.NewYork, 4.2f);
        var taxi = Car("Taxi", CarRarity.Rare, Location.NewYork, 4.4f);
        var roadster = Car("Roadster", CarRarity.Rare, Location.London, 3.8f);
        var coupe = Car("Coupe", CarRarity.Epic, Location.London, 4.0f);
        var limousine = Car("Limousine", CarRarity.Legendary, Location.NewYork, 5.0f);
        // The two starting cars are the two Common ones. The lucky wheel starts with the two Rare
        // cars and the Epic coupe, which leaves out the Legendary limousine.
        startingCars = new[] { hatchback, sedan };
        playerCars = new[] { hatchback, sedan, taxi, roadster, coupe, limousine };
        cars = playerCars;
        luckyWheelStartingSkins = new[] { taxi, roadster, coupe };
        // Traffic cars have Location.None as their home. They must exist before the environments
        // below, because Place stores this npcCars array in each one.
        npcCars = new[] { Car("Van", CarRarity.Common, Location.None, 4.6f), Car("Pickup", CarRarity.Common, Location.None, 4.8f) };

        environments = new[] { Place("LONDON", Location.London), Place("NEW YORK", Location.NewYork) };
        copModel = StandIn.CreateAsset("CopModel");

        road = Road("Road", false);
        roadWorks = Road("RoadWorks", true);
        // SetUp(World) reads these by position. Index 0, the hydrant with weight 10, is the
        // default illegal spot. Index 1, the rotated bus stop with weight 5, is the one listed as
        // unlocked at 2.
        illegalSpots = new[] { Obstacle("FireHydrant", 3.1f, 10, false), Obstacle("BusStop", 6f, 5, true) };
        fillers = new[] { Obstacle("Bench", 2f, 1, false), Obstacle("Tree", 1.5f, 1, false) };

        prefabs = new ResourceManager.Prefabs();
        prefabs.player = StandIn.CreateAsset("Player", typeof(Player)).GetComponent<Player>();
        prefabs.policeCar = StandIn.CreateAsset("PoliceCar", typeof(PoliceCar)).GetComponent<PoliceCar>();
        // The police car gets a skin of its own rather than one of the player cars, with
        // Location.None as its home.
        prefabs.policeCar.skin = Car("Police", CarRarity.Common, Location.None, 4.4f);
        // With worldPositionStays false, the skin keeps its local position, rotation and scale
        // under the police car rather than its placement in the world.
        prefabs.policeCar.skin.transform.SetParent(prefabs.policeCar.transform, false);
        prefabs.roadsideVehicle = StandIn.CreateAsset("RoadsideVehicle", typeof(RoadsideVehicle)).GetComponent<RoadsideVehicle>();
        var spot = StandIn.CreateAsset("ParkingSpot", typeof(ParkingSpot)).GetComponent<ParkingSpot>();
        spot.parkingLines = Go("Lines", spot.transform);
        prefabs.parkingSpot = spot;
        prefabs.parkingTutorialArrow = StandIn.CreateAsset("TutorialArrow").transform;
        prefabs.wheelSkidSmoke = Effect("SkidSmoke");
        prefabs.vehicleSpawnEffect = Effect("SpawnEffect");
        prefabs.crashParticles = Effect("CrashParticles");
        prefabs.parkEffect = Effect("ParkEffect");
        prefabs.parkPerfectEffect = Effect("ParkPerfectEffect");
        prefabs.parkNearMissEffect = Effect("ParkNearMissEffect");
        prefabs.skidmark = StandIn.CreateAsset("Skidmark", typeof(LineRenderer), typeof(Skidmark)).GetComponent<Skidmark>();
        var score = StandIn.CreateAsset("ScoreNumber", typeof(ScoreNumberEffect)).GetComponent<ScoreNumberEffect>();
        score.text = Label("Text", score.transform);
        prefabs.scoreNumberEffect = score;

        sounds = new ResourceManager.Sounds();
        // Every public field of Sounds is filled by its own name through reflection. A field of
        // type AudioGroup gets Sounds(name) and any other field gets Sound(name), so a field added
        // to Sounds needs no change here.
        foreach (var field in typeof(ResourceManager.Sounds).GetFields())
        {
            field.SetValue(sounds, field.FieldType == typeof(AudioGroup) ? Sounds(field.Name) : Sound(field.Name));
        }
    }

    /// <summary>
    /// Builds a skin whose box collider is 1.8 wide, 1.4 high and as long as the car, so the
    /// limousine's 5.0 gives a 1.8 by 1.4 by 5 box. The Model child gets a MeshFilter and a
    /// MeshRenderer with no mesh assigned.
    /// </summary>
    static VehicleSkin Car(string name, CarRarity rarity, Location home, float length)
    {
        var skin = StandIn.CreateAsset(name, typeof(VehicleSkin), typeof(BoxCollider)).GetComponent<VehicleSkin>();
        skin.carName = name;
        skin.rarity = rarity;
        skin.homeLocation = home;
        skin.vehicleLength = length;
        skin.color = Color.white;
        skin.boxCollider = skin.GetComponent<BoxCollider>();
        skin.boxCollider.size = new Vector3(1.8f, 1.4f, length);
        skin.model = Go("Model", skin.transform);
        skin.model.AddComponent<MeshFilter>();
        skin.model.AddComponent<MeshRenderer>();
        return skin;
    }

    /// <summary>
    /// Environment is a ScriptableObject, so it is made with CreateInstance rather than on a
    /// GameObject. Its one straight and one cross chunk take the city's name, giving for example
    /// "LONDON Block" and "LONDON Crossing".
    /// </summary>
    static Environment Place(string name, Location location)
    {
        var env = ScriptableObject.CreateInstance<Environment>();
        env.levelName = name;
        env.locationType = location;
        env.parkingLineColor = Color.white;
        env.ambientColor = Color.white;
        env.sunIntensity = 1;
        env.backgroundColor = Color.gray;
        env.baseChunks = new[] { Chunk(name + " Block", ChunkType.Straight) };
        env.crossChunks = new[] { Chunk(name + " Crossing", ChunkType.Cross) };
        env.npcCars = npcCars;
        // An empty array rather than null: this environment adds no illegal objects of its own.
        env.specificIllegalObjects = new IllegalParkingSpot[0];
        env.roadMaterial = new Material();
        env.crackMeshes = new[] { new Mesh() };
        env.crackMaterial = new Material();
        return env;
    }

    /// <summary>
    /// The decorations are made as a separate asset with no parent, so they are not children of the
    /// chunk.
    /// </summary>
    static WorldChunk Chunk(string name, ChunkType type)
    {
        var chunk = StandIn.CreateAsset(name, typeof(WorldChunk)).GetComponent<WorldChunk>();
        chunk.type = type;
        chunk.leftBackground = Go("LeftBackground", chunk.transform);
        chunk.rightBackground = Go("RightBackground", chunk.transform);
        chunk.decorations = new[] { StandIn.CreateAsset("Lamps", typeof(ChunkDecorations)).GetComponent<ChunkDecorations>() };
        return chunk;
    }

    /// <summary>
    /// A plain piece is Straight, with the obstacle range 0 to 10 and nothing placed. With obstacle
    /// true it is Cross and obstacleRight is set. The range narrows to 2 to 8, and a Barrier stands
    /// at x Var.roadWidth, z 5, the middle of that range.
    /// </summary>
    static RoadPiece Road(string name, bool obstacle)
    {
        var piece = StandIn.CreateAsset(name, typeof(RoadPiece)).GetComponent<RoadPiece>();
        piece.roadMeshRends = new[] { Add<MeshRenderer>("Asphalt", piece.transform) };
        piece.crackTemplate = Add<MeshFilter>("Crack", piece.transform);
        piece.crackTemplate.gameObject.AddComponent<MeshRenderer>();
        piece.crackVolumes = new[] { Go("CrackVolume", piece.transform).transform };
        // The crack volume is flat, with zero height. It is 3 wide and 10 long, the same length as
        // the full 0 to 10 range.
        piece.crackVolumes[0].localScale = new Vector3(3, 0, 10);
        piece.type = obstacle ? ChunkType.Cross : ChunkType.Straight;
        piece.obstacleRight = obstacle;
        piece.obstacleStart = obstacle ? 2 : 0;
        piece.obstacleEnd = obstacle ? 8 : 10;
        if (obstacle) Go("Barrier", piece.transform).transform.localPosition = new Vector3(Var.roadWidth, 0, 5);
        return piece;
    }

    static IllegalParkingSpot Obstacle(string name, float size, int weight, bool rotate)
    {
        var spot = StandIn.CreateAsset(name, typeof(IllegalParkingSpot)).GetComponent<IllegalParkingSpot>();
        spot.size = size;
        spot.spawnWeight = weight;
        spot.rotate = rotate;
        return spot;
    }

    static GameEffect Effect(string name)
    {
        var effect = StandIn.CreateAsset(name, typeof(GameEffect)).GetComponent<GameEffect>();
        effect.destroyMethod = GameEffect.DestroyMethod.Disable;
        effect.renderers = new Renderer[0];
        effect.particleSystems = new ParticleSystem[0];
        return effect;
    }

    /// <summary>
    /// Reads road, roadWorks, illegalSpots and fillers, all filled by Make, so Make must have run
    /// first. illegalSpots is read by index, and index 0 would throw on a null array.
    /// </summary>
    public static void SetUp(World world, Light sun)
    {
        world.environments = environments;
        world.sunLight = sun;
        world.parkingLineMat = new Material();
        world.obtrusiveSigns = new GeneratedObject[0];
        world.defaultRoadPiece = road;
        world.specialRoadPieces = new[] { roadWorks };
        world.defaultIllegalSpotsContents = new[] { illegalSpots[0] };
        world.unlockedIllegalParkingSpots = new[] { new UnlockedIllegalParking { unlockedAt = 2, unlockedIllegalObjects = new[] { illegalSpots[1] } } };
        world.spaceFillers = fillers;
    }

    /// <summary>
    /// Prefabs and sounds are the shared ones from Make. The 8 by 8 textures and the button sprites
    /// are made new on each call.
    /// </summary>
    public static void SetUp(ResourceManager resources)
    {
        resources.prefabs = prefabs;
        resources.sounds = sounds;
        resources.textures = new ResourceManager.Textures { unlockedVehicles = new Texture2D(8, 8), lockedVehicles = new Texture2D(8, 8) };
        resources.sprites = new ResourceManager.Sprites
        {
            buttonLocked = Art("buttonLocked"), buttonCommon = Art("buttonCommon"), buttonCommonSelected = Art("buttonCommonSelected"),
            buttonRare = Art("buttonRare"), buttonRareSelected = Art("buttonRareSelected"),
            buttonEpic = Art("buttonEpic"), buttonEpicSelected = Art("buttonEpicSelected")
        };
    }

    /// <summary>
    /// The completion mark is a label reading COMPLETED, stored as its GameObject rather than as
    /// the Text.
    /// </summary>
    public static LevelPlate MakeLevelPlate(Transform parent)
    {
        var plate = Ui<LevelPlate>("LevelPlate", parent);
        plate.levelText = Label("LevelNumber", plate.transform);
        plate.completedMark = Label("Completed", plate.transform, "COMPLETED").gameObject;
        return plate;
    }

    public static FillBar MakeFillBar(string name, Transform parent)
    {
        var bar = Ui<FillBar>(name, parent);
        bar.fill = Picture("Fill", bar.transform);
        return bar;
    }

    /// <summary>
    /// The inner Button calls OpenLuckyWheel on the given GameUI. GameScene also builds a
    /// StarsButtons button for that method, so the GameOver screen ends up with two buttons wired
    /// to it.
    /// </summary>
    public static LuckyWheelButton MakeLuckyWheelButton(Transform parent, GameUI ui)
    {
        var button = Ui<LuckyWheelButton>("LuckyWheelButton", parent);
        button.button = Press("Button", button.transform, ui, "OpenLuckyWheel");
        button.stars = new[] { Picture("Star1", button.transform), Picture("Star2", button.transform), Picture("Star3", button.transform) };
        button.starsText = Label("Stars", button.transform);
        return button;
    }

    public static UIVehicle MakeUIVehicle(Transform parent)
    {
        return Ui<UIVehicle>("CarTemplate", parent);
    }

    public static GameSound MakeGameSound(Transform parent)
    {
        var sound = Ui<GameSound>("CarSounds", parent);
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        return sound;
    }

    /// <summary>
    /// The Row built here is the template for log lines. It is a child of the console, not of Rows,
    /// so Game's console command, which prints only new children of content, never reads it.
    /// Game.Screen also leaves out every Text under the console, including the Fps label.
    /// </summary>
    public static void BuildConsole(Transform canvas)
    {
        var console = Ui<Rennotra.Console>("Console", canvas);
        console.content = Ui("Rows", console.transform);
        var row = Ui<ConsoleLogEntry>("Row", console.transform);
        row.textField = Label("Text", row.transform);
        row.background = Picture("Background", row.transform);
        row.flashImage = Picture("Flash", row.transform);
        console.entryTemplate = row;
        console.fpsText = Label("Fps", console.transform);
    }
}
