/*
 * Holds the prefabs, sounds, textures and sprites assigned in the inspector, grouped into
 * serializable nested classes. Awake publishes this object and its pool through The, then builds
 * one inactive copy of the score text effect and of each parking effect under GameEntity.pool, so
 * other code can reuse them later.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
    public Prefabs prefabs;
    public Sounds sounds;
    public Textures textures;
    public Sprites sprites;

    /// <summary>
    /// Nested groups are marked Serializable so Unity shows and saves them as sections of this
    /// component.
    /// </summary>
    [System.Serializable]
    public class Prefabs
    {
        [Header("Vehicles")]
        public Player player;
        public PoliceCar policeCar;
        public RoadsideVehicle roadsideVehicle;

        [Header("Misc")]
        public ParkingSpot parkingSpot;
        public Transform parkingTutorialArrow;

        [Header("Effects")]
        public GameEffect wheelSkidSmoke;
        public GameEffect vehicleSpawnEffect;
        public Skidmark skidmark;
        public ScoreNumberEffect scoreNumberEffect;
        public GameEffect crashParticles;

        public GameEffect parkEffect;
        public GameEffect parkPerfectEffect;
        public GameEffect parkNearMissEffect;
    }

    [System.Serializable]
    public class Sounds
    {
        /// <summary>
        /// The sounds typed AudioGroup and the ones typed AudioClip are two different kinds of
        /// asset.
        /// </summary>
        public AudioGroup skid;
        public AudioGroup crash;
        public AudioGroup park;
        public AudioGroup parkPerfect;
        public AudioGroup illegalParking;
        public AudioGroup missParking;
        public AudioGroup click;
        public AudioGroup countdownTick;
        public AudioGroup countTick;
        public AudioGroup policeSiren;
        public AudioGroup policeDriveIn;
        public AudioGroup rankUp;
        public AudioGroup counterFill;
        public AudioClip getCarPrize;
        public AudioClip getStar;
        public AudioClip carsRouletteLoop;
        public AudioClip carsRouletteStop;
        public AudioClip cardGarageGlow;
        public AudioClip carSlideToGarage;
        public AudioClip carsInGameSlotDoubleGlow;
        public AudioClip garageClose;
        public AudioClip garageOpen;
        public AudioClip moneyCountLoop;
        public AudioClip tutorialOnVizualizedFingerPress;
        public AudioClip winCamZoom;
        public AudioClip levelBoardFlash;
    }

    [System.Serializable]
    public class Textures
    {
        public Texture2D unlockedVehicles;
        public Texture2D lockedVehicles;
    }

    [System.Serializable]
    public class Sprites
    {
        public Sprite buttonLocked;
        public Sprite buttonCommon;
        public Sprite buttonCommonSelected;
        public Sprite buttonRare;
        public Sprite buttonRareSelected;
        public Sprite buttonEpic;
        public Sprite buttonEpicSelected;
    }

    /// <summary>
    /// Not marked Serializable, so Unity neither shows nor saves it; it is filled only at runtime
    /// by PoolObjects.
    /// </summary>
    public class PooledPrefabs
    {
        public ScoreNumberEffect scoreTextEffect;
        /// <summary>
        /// Index 0 holds the normal park effect, 1 the near miss and 2 the perfect park, as
        /// PoolObjects fills them.
        /// </summary>
        public GameEffect[] parkingEffects = new GameEffect[3];
    }

    internal PooledPrefabs pool = new PooledPrefabs();

    void Awake()
    {
        // Other code reaches this object and the pool through these static fields.
        The.resources = this;
        The.pool = pool;

        PoolObjects();
    }

    void PoolObjects()
    {
        pool.scoreTextEffect = Instantiate(prefabs.scoreNumberEffect, GameEntity.pool);
        pool.parkingEffects[0] = Instantiate(prefabs.parkEffect, GameEntity.pool);
        pool.parkingEffects[1] = Instantiate(prefabs.parkNearMissEffect, GameEntity.pool);
        pool.parkingEffects[2] = Instantiate(prefabs.parkPerfectEffect, GameEntity.pool);
        // The copies start inactive so none shows until it is used.
        foreach (GameEffect ge in pool.parkingEffects)
        {
            ge.gameObject.SetActive(false);
        }
        pool.scoreTextEffect.gameObject.SetActive(false);
    }
}
