/*
 * Runs the car prize wheel: Open resets the popup and buttons and calls StartWheel, which starts
 * two coroutines feeding cars into a left and a right lane of carWheelHolder. StopWheel picks a
 * car near the centre and StopWheelCoroutine waits for it to park, zooms it up, checks the save to
 * tell a new car from an upgrade and fades in the popup. TakePrize writes the car or powerup
 * reward into Var and saves, and the rewarded-ad handlers either respin or bank the prize and spin
 * once more. The active flag ties the spin state to the looping engine sound in Update.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LuckyWheel : MenuScreen
{
    [Header("Lucky Wheel")]
    public Type type;
    public Text screenTitle;

    public enum Type
    {
        Cars, Powerups
    }

    [Header("Cars")]
    public RectTransform carHolder;
    public RectTransform carWheelHolder;
    public RectTransform powerupWheelHolder;
    public GameObject spinUIHolder;
    public GameObject doneUIHolder;
    public UIVehicle carTemplate;

    //   storage variable
    public static List<string> lastCars = new List<string>();

    [Header("Popups")]
    public Text topNameText;
    public Text bottomEarningsText;
    public Text bottomRarityText;
    public Image topImage;
    public Image bottomImage;
    public Sprite newCarSprite;
    public Sprite upgradeCarSprite;
    public Button spinAgainButton;
    public Button getAnotherButton;
    public Button takePrizeButton;
    public CanvasGroup popupCanvasGroup;
    public Image bg;
    public Color commonColor;
    public Color rareColor;
    public Color epicColor;
    public Color legendaryColor;

    [Header("Animation")]
    public GameSound carSounds;
    public Image darkFade;
    public AnimationCurve carZoomCurve;

    /// <summary>
    /// Holds every car spawned in both lanes; StopWheel searches it and DestroyAllCars empties it.
    /// </summary>
    [System.NonSerialized] public List<UIVehicle> cars = new List<UIVehicle>();
    [System.NonSerialized] public float carSize = 45.0f;
    [System.NonSerialized] public float carSpeed = 400f;
    /// <summary>
    /// Lerped from 1 down to carSpeedSlowMult while the prize car zooms in; StartWheel resets it to
    /// 1.
    /// </summary>
    [System.NonSerialized] public float carSpeedMult = 1f;

    const float carSpeedSlowMult = 0.15f;

    /// <summary>
    /// Set by StopWheelCoroutine from the save data, and read by TakePrize to choose between adding
    /// a copy and unlocking a new car, so a prize must not be taken before that check has run.
    /// </summary>
    bool playerHasCar = false;
    /// <summary>
    /// True from StartWheel until StopWheel; it blocks a second StartWheel mid-spin and decides
    /// whether Update fades the engine sound in or out.
    /// </summary>
    bool active = false;

    /// <summary>
    /// Set by StopWheel; null when no car was inside either lane's pick zone at that moment.
    /// </summary>
    [System.NonSerialized] public UIVehicle chosenCar;
    Coroutine leftCarSpawningCoroutine;
    Coroutine rightCarSpawningCoroutine;

    public override void Awake()
    {
        base.Awake();
        The.luckyWheel = this;
    }

    public override void Open(bool useAnimation = true, bool setPreviousMenu = true)
    {
        base.Open(useAnimation, setPreviousMenu);

        popupCanvasGroup.alpha = 0;

        spinAgainButton.gameObject.SetActive(false);
        // The bonus button appears only when a rewarded ad for that placement is ready, or always
        // in the editor.
        getAnotherButton.gameObject.SetActive(Application.isEditor || SayKit.isRewardedAvailable("ad_rewarded_luckywheel_bonus"));

        carWheelHolder.gameObject.SetActive(false);
        powerupWheelHolder.gameObject.SetActive(false);
        playerHasCar = false;
        carTemplate.gameObject.SetActive(false);
        spinUIHolder.gameObject.SetActive(false);
        doneUIHolder.gameObject.SetActive(false);

        Var.stars = 0;
        Var.Save();

        StartWheel(Type.Cars);
    }

    void Update()
    {
        if (active)
        {
            if (!carSounds.source.isPlaying)
            {
                carSounds.source.Play();
            }
            // Volume moves at 2 per second in unscaled time, so a full fade in or out takes half a
            // second even when timeScale is zero.
            if (carSounds.volume < 1f)
            {
                carSounds.volume += Time.unscaledDeltaTime * 2f;
            }
        }
        else
        {
            if (carSounds.source.isPlaying)
            {
                carSounds.volume -= Time.unscaledDeltaTime * 2f;
                if (carSounds.volume <= 0f)
                {
                    carSounds.source.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Banks the current prize. For cars it needs chosenCar and playerHasCar from a finished
    /// StopWheelCoroutine; with shouldReset false it only saves, leaving the screen open for
    /// another spin.
    /// </summary>
    public void TakePrize(bool shouldReset = true)
    {
        switch (type)
        {
            case Type.Cars:
                if (playerHasCar)
                {
                    // An owned car gains one copy, and any matching entry in Var.selectedCars is
                    // raised as well so both lists keep the same count.
                    foreach (var car in Var.unlockedCars)
                    {
                        if (chosenCar.skin.carName == car.carName)
                        {
                            car.carsOwned += 1; 

                            foreach(var selectedCar in Var.selectedCars)
                            {
                                if (chosenCar.skin.carName == selectedCar.carName)
                                {
                                    selectedCar.carsOwned += 1;
                                }
                            }

                            Debug.LogError("owned car: " + car.carName + " cars owned: " + car.carsOwned);

                            playerHasCar = true;
                            break;
                        }
                    }
                }
                else
                {
                    Var.unlockedCars.Add(new SaveCar(chosenCar.skin.carName, 1));
                }

                LuckyWheel.lastCars.Add(chosenCar.skin.carName);

                // A car whose home location is the current environment halves that location's
                // spawn bonus, e.g. 0.8 becomes 0.4.
                if (chosenCar.skin.homeLocation == The.world.currentEnvironment.locationType)
                {
                    Var.currentLocationSpawnBonus = Var.currentLocationSpawnBonus / 2.0f;
                }

                // The branch below that opens the garage directly clears this flag again.
                Garage.needsGarage = true;
                break;

            case Type.Powerups:
                GameLogic.powerUpGamesLeft = 3;
                break;

            default:
                break;
        }

        // Every banked prize counts as a spin, which CarWheelSequence uses to decide when the
        // starter car list stops applying.
        Var.luckyWheelSpins++;
        Var.Save();
        if (shouldReset)
        {
            if (GameLogic.gameState == GameState.GameOver)
            {
                Close();
                The.gameUI.RestartGame();
            }
            else
            {
                The.gameUI.OpenMainMenu();
                The.gameUI.OpenGarage();
                Garage.needsGarage = false;
            }
        }


    }

    public void StartAgainAd()
    {
        if (Application.isEditor)
        {
            ResetWheelCallback(true);
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_luckywheel", (wasRewarded) =>
            {
                ResetWheelCallback(wasRewarded);
            });
        }
    }

    /// <summary>
    /// Only a completed ad restarts the wheel; the earlier prize is not banked, so the new spin
    /// replaces it.
    /// </summary>
    void ResetWheelCallback(bool wasRewarded)
    {
        if (wasRewarded)
        {
            StartWheel(Type.Cars);
        }
        else
        {
        }
    }

    public void GetAnotherAd()
    {
        if (Application.isEditor)
        {
            GetAnotherCallback(true);
        }
        else
        {
            SayKit.showRewarded("ad_rewarded_luckywheel_bonus", (wasRewarded) =>
            {
                GetAnotherCallback(wasRewarded);
            });
        }
    }

    /// <summary>
    /// A completed bonus ad banks the current prize without leaving the screen and spins again;
    /// hiding the button limits the bonus to once per Open.
    /// </summary>
    void GetAnotherCallback(bool wasRewarded)
    {
        if (wasRewarded)
        {
            TakePrize(false);
            StartWheel(Type.Cars);
            getAnotherButton.gameObject.SetActive(false);
        }
        else
        {
        }
    }

    /// <summary>
    /// Ignored while a spin runs. It destroys the last spin's cars, resets the UI to spinning and,
    /// for cars, restarts both lane coroutines; the powerup branch only shows its holder.
    /// </summary>
    public void StartWheel(Type targetType)
    {
        if (active)
            return;

        DestroyAllCars();
        screenTitle.text = "赢得车辆";

        darkFade.gameObject.SetActive(false);
        carWheelHolder.gameObject.SetActive(false);
        powerupWheelHolder.gameObject.SetActive(false);
        doneUIHolder.gameObject.SetActive(false);
        spinUIHolder.SetActive(true);

        carSpeedMult = 1;
        active = true;
        type = targetType;

        switch (type)
        {
            case Type.Cars:
                // Stops lane coroutines from an earlier spin so two spawners never feed the same
                // lane.
                StopCarSpawning();
                carWheelHolder.gameObject.SetActive(true);
                leftCarSpawningCoroutine = StartCoroutine(CarWheelSequence(ParkDirection.Left));
                rightCarSpawningCoroutine = StartCoroutine(CarWheelSequence(ParkDirection.Right));
                break;
            case Type.Powerups:
                powerupWheelHolder.gameObject.SetActive(true);
                break;
        }
    }

    public void StopWheel()
    {
        active = false;
        switch (type)
        {
            case Type.Cars:
                Vibration.Impact(IosTapticFeedback.ImpactFeedback.Heavy);
                Audio.PlayClip(The.resources.sounds.levelBoardFlash);
                UIVehicle closestCar = null;
                float closestDistance = float.PositiveInfinity;
                foreach (UIVehicle car in cars)
                {
                    Vector3 pos = car.transform.localPosition;
                    float absY = Mathf.Abs(pos.y);
                    // Only left-lane cars below y -200 or right-lane cars above y 200 qualify, and
                    // the smallest |y| wins: with left cars at -350 and -220 and a right car at
                    // 260, the car at -220 is chosen.
                    if (absY < closestDistance && (pos.x < 0f && pos.y < -200f || pos.x > 0f && pos.y > 200f))
                    {
                        closestCar = car;
                        closestDistance = absY;
                    }
                }
                chosenCar = closestCar;
                StartCoroutine(StopWheelCoroutine());
                spinUIHolder.SetActive(false);
                break;
            case Type.Powerups:


                break;

            default:
                break;
        }

        The.gameUI.ClickFeedback();
    }

    /// <summary>
    /// Waits in unscaled time until the chosen car enters the centre band, then pauses 0.5 s, zooms
    /// it over 0.5 s, reads its ownership and fills the popup, which fades in over 1 s.
    /// </summary>
    IEnumerator StopWheelCoroutine()
    {
        playerHasCar = false;

        while (true)
        {
            Vector3 carPos = chosenCar.transform.localPosition;
            // The band mirrors StopWheel's zones: a left car counts once y is above -100, a right
            // car once y is below 100.
            if (carPos.x < 0f && carPos.y > -100f || carPos.x > 0f && carPos.y < 100f)
            {
                chosenCar.Park();

                AudioGroup skidGroup = chosenCar.skin.tireStrechGroup;
                if (skidGroup == null)
                {
                    skidGroup = The.resources.sounds.skid;
                }
                Audio.PlayClip(skidGroup);
                break;
            }
            yield return null;
        }

        yield return new WaitForSecondsRealtime(0.5f);

        // Reparenting takes the car out of carWheelHolder, so the positions read and lerped below
        // are in this screen's local space.
        chosenCar.transform.SetParent(transform);

        float t = 0f;
        Quaternion origRot = chosenCar.transform.localRotation;
        Vector3 origScale = chosenCar.transform.localScale;
        Vector3 origPos = chosenCar.transform.localPosition;

        // Only z is replaced, so the lerp starts from the car's current x and y but keeps z at the
        // target depth of -650.
        origPos.z = -650;

        carSpeedMult = carSpeedSlowMult;

        Color darkColorTarget = new Color(0f, 0f, 0f, 0.4f);

        darkFade.color = Color.clear;
        darkFade.gameObject.SetActive(true);

        while (t < 1f)
        {
            // Stepping by two makes the zoom last 0.5 s; the eased value et drives the fade,
            // rotation, position, scale and speed of the other cars together.
            t += Time.unscaledDeltaTime * 2;
            float et = carZoomCurve.Evaluate(t);
            darkFade.color = Color.Lerp(Color.clear, darkColorTarget, et);
            chosenCar.transform.rotation = Quaternion.Lerp(origRot, Quaternion.Euler(82.0f, 6.5f, -150f), et);
            chosenCar.transform.localPosition = Vector3.Lerp(origPos, new Vector3(0f, 25.0f, -650f), et);
            // Target scale is inverse to car length so every car ends at a similar size: length 5
            // gives a uniform scale of 0.7.
            chosenCar.transform.localScale = Vector3.Lerp(origScale, Vector3.one * 3.5f / chosenCar.skin.vehicleLength, et);
            carSpeedMult = Mathf.Lerp(1f, carSpeedSlowMult, et);
            yield return null;
        }

        Audio.PlayClip(The.resources.sounds.rankUp);

        // Stays 1 for a car missing from the save; for an owned car it takes the stored count and
        // sets playerHasCar for TakePrize.
        int carsOwned = 1;
        foreach (var car in Var.unlockedCars)
        {
            if (chosenCar.skin.carName == car.carName)
            {
                carsOwned = car.carsOwned;
                playerHasCar = true;
                break;
            }
        }

        CarRarity rarity = chosenCar.skin.GetCarRarity();
        bg.sprite = GameUI.GetCarRaritySprite(rarity);
        bottomImage.color = GetRarityColor(rarity);
        topImage.color = GetRarityColor(rarity);


        if (playerHasCar)
        {
            screenTitle.text = "升级";


            // The stored count is copied onto the skin before the parking bonus values are read
            // from it.
            chosenCar.skin.carsOwned = carsOwned;
            bottomEarningsText.text = $"获得: <size=16>${chosenCar.skin.GetParkingBonus()}</size><size= 20> <color=#006202>+${chosenCar.skin.GetParkingBonusIncrease()}</color> </size>";

        }
        else
        {
            screenTitle.text = "新车";
            chosenCar.skin.carsOwned = 1;
            bottomEarningsText.text = $"获得: <size=18>${chosenCar.skin.GetParkingBonus()}</size>";
        }

        topNameText.text = chosenCar.skin.carName;
        bottomRarityText.text = rarity.ToString().ToUpper();

        t = 0f;
        doneUIHolder.gameObject.SetActive(true);

        // Stepping by one makes the popup fade take one second of real time, shaped by the same
        // curve as the zoom.
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime;
            popupCanvasGroup.alpha = carZoomCurve.Evaluate(t);
            yield return null;
        }
    }

    Color GetRarityColor(CarRarity rarity)
    {
        switch (rarity)
        {
            case CarRarity.Common: return commonColor;
            case CarRarity.Rare: return rareColor;
            case CarRarity.Epic: return epicColor;
            case CarRarity.Legendary: return legendaryColor;
            default: return commonColor;
        }
    }

    void StopCarSpawning()
    {
        if (leftCarSpawningCoroutine != null)
        {
            StopCoroutine(leftCarSpawningCoroutine);
        }
        if (rightCarSpawningCoroutine != null)
        {
            StopCoroutine(rightCarSpawningCoroutine);
        }
    }

    void DestroyAllCars()
    {
        foreach (var car in cars)
        {
            Destroy(car.gameObject);
        }
        cars.Clear();
    }

    /// <summary>
    /// Clones the hidden template into carWheelHolder, resets its local scale, places it at
    /// spawnPos with a z rotation, gives it the base speed and skin, and registers it in cars.
    /// </summary>
    UIVehicle SpawnVehicle(Vector3 spawnPos, float rotation, VehicleSkin skin)
    {
        UIVehicle vehicle = Instantiate(carTemplate, carWheelHolder.position, carWheelHolder.rotation);
        vehicle.transform.SetParent(carWheelHolder);
        vehicle.transform.localScale = Vector3.one;
        vehicle.transform.localPosition = spawnPos;
        vehicle.transform.localRotation = Quaternion.Euler(0f, 0f, rotation);
        vehicle.rotation = rotation;
        vehicle.gameObject.SetActive(true);

        vehicle.speed = carSpeed;
        vehicle.GenerateSkin(skin);
        cars.Add(vehicle);

        return vehicle;
    }

    /// <summary>
    /// Runs until StopCarSpawning stops it. Each frame it draws a candidate skin and spawns it once
    /// the lane's previous car has moved a full gap past the spawn edge; the first car spawns on
    /// the first frame.
    /// </summary>
    IEnumerator CarWheelSequence(ParkDirection dir)
    {
        bool canSpawn = true;
        UIVehicle lastVehicle = null;
        VehicleSkin randomSkin = null;
        RectTransform holder = carWheelHolder;

        VehicleSkin[] carlist = The.gameLogic.playerCars;
        // While the starter skin list is longer than spins + 1, the lane draws only starter skins
        // not yet owned: with 4 starter skins this holds at 0, 1 and 2 banked spins. If every
        // starter skin is owned, the full player car list stays.
        if (The.gameLogic.luckyWheelStartingSkins.Length > Var.luckyWheelSpins+1)
        {
            List<VehicleSkin> missingCars = new List<VehicleSkin>();
            foreach(var car in The.gameLogic.luckyWheelStartingSkins)
            {
                bool found = false;
                foreach (var ownedCar in Var.unlockedCars)
                {
                    if (car.carName == ownedCar.carName)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    missingCars.Add(car);
                }
            }

            if (missingCars.Count > 0)
            {
                carlist = missingCars.ToArray();
            }
        }

        while (true)
        {
            Vector2 halfSize = holder.sizeDelta * 0.5f;

            // A new candidate is drawn every frame, waiting frames included, and the gap is
            // measured for that candidate.
            randomSkin = The.gameLogic.GetNextCar(carlist, true);

            float lastLength = 0f;
            if (lastVehicle)
                lastLength = lastVehicle.skin.vehicleLength * carSize * 0.5f;
            // Half of each car's length plus 32: previous length 4 and new length 5 with carSize
            // 45 give 90 + 112.5 + 32 = 234.5.
            float vehGapLength = lastLength + (randomSkin.vehicleLength * carSize * 0.5f) + 32f;

            if (!canSpawn)
            {
                if (lastVehicle != null)
                {
                    switch (dir)
                    {
                        case ParkDirection.Left:
                            // Left cars appear at the bottom edge, so spawning waits until the
                            // last one's y is above -halfSize.y + gap; the right lane mirrors this
                            // from the top edge.
                            if (lastVehicle.transform.localPosition.y > -halfSize.y + vehGapLength)
                            {
                                canSpawn = true;
                            }
                            break;
                        case ParkDirection.Right:
                            if (lastVehicle.transform.localPosition.y < halfSize.y - vehGapLength)
                            {
                                canSpawn = true;
                            }
                            break;
                    }
                }
                else
                {
                    canSpawn = true;
                }
                if (!canSpawn)
                {
                    yield return null;
                    continue;
                }
            }

            // The left lane spawns at the bottom-left corner at 0°, the right lane at the
            // top-right corner turned 180°.
            switch (dir)
            {
                case ParkDirection.Left:
                    lastVehicle = SpawnVehicle(new Vector3(-halfSize.x, -halfSize.y, 0), 0, randomSkin);
                    break;

                case ParkDirection.Right:
                    lastVehicle = SpawnVehicle(new Vector3(halfSize.x, halfSize.y, 0f), 180f, randomSkin);
                    break;
            }

            canSpawn = false;
            yield return null;
        }
    }
}
