/*
 * Runs the rules of one session. On load it registers itself, loads settings and saved values,
 * resets per-run values and spawns the player and a hidden police car, then either starts play or
 * opens the main menu. A finished player stop goes to JudgeStop, which scores a park, sends the
 * police for an illegal one, or crashes. Every outcome ends in GameOver, which either offers a
 * revive or ends the session and saves. Reset saves, may show an interstitial and reloads the
 * scene, and the static fields carry state across that reload.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameLogic : MonoBehaviour
{
	/// <summary>
	/// This is static so it survives the scene reload in Reset; Start reads it to choose between
	/// going straight into play and showing the main menu.
	/// </summary>
	public static GameState gameState = GameState.MainMenu;
	public static int parkingsLeft;
	public static GameOverType gameOverType;
	public static LoseType loseType;
	public static PowerUp activePowerup;
	public static int powerUpGamesLeft;
	public static bool autoPlay;

	[Header("Cars")]
	public VehicleSkin[] startingCars;
	public VehicleSkin[] playerCars;
	public VehicleSkin[] cars;
	public VehicleSkin[] luckyWheelStartingSkins;

	internal bool levelComplete;
	internal bool sessionActive;
	internal bool tutorialParkedLeft;
	internal bool tutorialParkedRight;
	internal ParkingSpot tutorialParkingSpot;
	internal bool shouldShowGameOverInterstitial;

	void Awake()
	{
		The.gameLogic = this;
		Rennotra.Prefs.LoadGameSettings();
		Var.Load();
	}

	void Start()
	{
		Var.score = 0;
		Var.scoreToNextLevel = Var.GetPointsToBeatLevel(Var.currentLevel);
		// The value is cast to int, so any fraction is dropped: 3.7 gives 3.
		parkingsLeft = (int)Var.parkingsAllowed;
		Var.currentReviveCount = 0;
		Var.carSpeed = Var.defaultCarSpeed;
		Var.parkingSpaceBuffer = Var.defaultParkingSpaceBuffer;

		Player player = Instantiate(The.resources.prefabs.player);
		player.autoPlay = autoPlay;
		player.GenerateSkin();
		// The police car is made now and hidden at once; Arrest activates it later.
		Instantiate(The.resources.prefabs.policeCar).gameObject.SetActive(false);

		if (gameState == GameState.InGame)
		{
			StartGame();
		}
		else
		{
			// Any state other than InGame, such as a GameOver or Revive left over from before a
			// reload, falls back to the main menu.
			gameState = GameState.MainMenu;
			The.gameUI.OpenMainMenu();
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && gameState == GameState.MainMenu && The.gameUI.mainMenu.open)
		{
			MenuScreen.Open("ExitFromGame");
		}
	}

	public void StartGame()
	{
		gameState = GameState.InGame;
		sessionActive = true;
		MenuScreen.Open(The.gameUI.inGame, true);
		The.gameUI.RefreshInGame();
		The.gameUI.UpdateScore();
		The.gameUI.RefreshParkingSpotsLeftText();

		bool tutorial = Var.TutorialActive();
		The.gameUI.tutorial.gameObject.SetActive(tutorial);
		The.gameUI.tutorialCanvas.alpha = tutorial ? 1 : 0;

		The.player.Drive();
	}

	// The player's car has stopped on that side: judge where
	public void JudgeStop(ParkDirection dir)
	{
		Player player = The.player;
		Vector3 pos = player.transform.position;

		// The spot under the car on that side
		ParkingSpot spot = null;
		// The search starts with half a spot length as its limit and narrows that limit to each
		// closer match, so the spot nearest the car along z on the chosen side wins and error ends
		// as its distance. For example, a spot size of 6 gives a limit of 3; spots 2.5 and 1 away
		// leave the second, with error 1.
		float error = Var.parkingSpotSize / 2f;
		foreach (ParkingSpot s in The.world.activeParkingSpots)
		{
			float e = Mathf.Abs(s.transform.position.z - pos.z);
			// A spot counts as being on the left when its x is negative.
			if ((s.transform.position.x < 0) == (dir == ParkDirection.Left) && e <= error)
			{
				spot = s;
				error = e;
			}
		}

		// The null check comes first so that spot.parked is never read on a miss. A taken spot, or
		// a stop further off than the buffer, also crashes.
		if (spot == null || spot.parked || error > Var.parkingSpaceBuffer)
		{
			player.state = Vehicle.State.Crashed;
			Instantiate(The.resources.prefabs.crashParticles, pos, Quaternion.identity);
			Audio.PlayClip(The.resources.sounds.crash);
			Vibration.Impact(IosTapticFeedback.ImpactFeedback.Heavy);
			The.camera.Shake(dir, 5f, 0.5f);
			// The game over waits one second so the crash effects can be seen; because the type is
			// Lose, DelayedGameOver allows a revive.
			StartCoroutine(DelayedGameOver(LoseType.Crash, GameOverType.Lose, 1f));
			return;
		}

		if (spot.type == ParkingSpot.Type.Illegal)
		{
			Audio.PlayClip(The.resources.sounds.illegalParking);
			The.policeCar.Arrest();
			// Neither the score nor the parking count changes here; the police car's arrival ends
			// the game later.
			return;
		}

		// Parked
		bool perfect = error <= Var.allowedParkingError;
		float bonus = player.skin.GetParkingBonus();
		// A stop that is not perfect but lies further than half the buffer from the centre is a
		// near miss. With a buffer of 2, an error of 1.5 gives effect 1, and 0.8 gives 0.
		int effect = 0; // normal, near miss, perfect
		if (perfect)
		{
			bonus *= SayKit.gameConfig.perfectParkScoreMultiplier;
			Var.GetPerfectScore();
			effect = 2;
		}
		else
		{
			Var.ResetStreak();
			if (error > Var.parkingSpaceBuffer / 2f)
			{
				effect = 1;
			}
		}

		Var.AddScore((int)bonus);
		The.pool.scoreTextEffect.Show((int)bonus, spot.transform.position);
		GameEffect parkEffect = The.pool.parkingEffects[effect];
		parkEffect.transform.position = spot.transform.position;
		parkEffect.gameObject.SetActive(false);
		parkEffect.gameObject.SetActive(true);
		Audio.PlayClip(perfect ? The.resources.sounds.parkPerfect : The.resources.sounds.park);
		Vibration.Impact(IosTapticFeedback.ImpactFeedback.Medium);
		// The increase is limited to the room left below defaultCarSpeed plus maxSpeedIncrease.
		// With a default of 10, a maximum increase of 5, a current speed of 14 and a raw increase
		// of 3, only 1 is added.
		Var.AddSpeed(Mathf.Min(bonus * SayKit.gameConfig.speedIncreasePerPoint, Var.defaultCarSpeed + SayKit.gameConfig.maxSpeedIncrease - Var.carSpeed));

		// The car stays in the spot
		spot.parked = true;
		spot.parkedCar = player.skin;
		// The skin is moved under the spot, keeping its world position, and taken from the player,
		// so it stays behind and is destroyed in the spot's Kill; the player gets a new skin in
		// NextCar.
		player.skin.transform.SetParent(spot.transform, true);
		player.skin = null;

		parkingsLeft--;
		// Winning needs both the last parking used and enough score; using every parking while
		// short of the score goes to the loss branch below.
		levelComplete = parkingsLeft <= 0 && Var.score >= Var.scoreToNextLevel;
		The.gameUI.RefreshParkingSpotsLeftText();

		if (Var.TutorialActive())
		{
			tutorialParkingSpot = null;
			// The first park during the tutorial sets the left flag; the next one sets the right
			// flag, completes the tutorial and hides its overlay.
			if (!tutorialParkedLeft)
			{
				tutorialParkedLeft = true;
			}
			else
			{
				tutorialParkedRight = true;
				Var.tutorialComplete = true;
				The.gameUI.tutorial.gameObject.SetActive(false);
				The.gameUI.tutorialCanvas.alpha = 0;
			}
		}

		if (parkingsLeft > 0)
		{
			player.NextCar();
		}
		else if (levelComplete)
		{
			The.camera.StartFinishAnimation();
			StartCoroutine(DelayedGameOver(LoseType.None, GameOverType.Win, 1.5f));
		}
		else
		{
			GameOver(LoseType.NoCarsLeft, GameOverType.Lose, true);
		}
	}

	IEnumerator DelayedGameOver(LoseType lose, GameOverType type, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Only losses that arrive this way may be revived; a delayed win cannot be.
		GameOver(lose, type, type == GameOverType.Lose);
	}

	public void GameOver(LoseType lose, GameOverType type, bool canRevive)
	{
		// A second call after the game is over does nothing, so a late delayed call cannot replace
		// the result; a call made in the Revive state is not blocked.
		if (gameState == GameState.GameOver)
		{
			return;
		}

		loseType = lose;
		gameOverType = type;
		Var.bestScore = Mathf.Max(Var.bestScore, (int)Var.score);

		// A revive is offered only while revives remain, the score reaches the threshold, and the
		// parkings left are at most reviveTreshold times parkingsAllowed. For example, with 10
		// allowed and a threshold of 0.3, three or fewer must be left.
		if (canRevive && type == GameOverType.Lose && Var.currentReviveCount < Var.reviveAmount &&
			Var.score >= Var.revivePointsTreshold && parkingsLeft <= Var.reviveTreshold * Var.parkingsAllowed)
		{
			gameState = GameState.Revive;
			Var.currentReviveCount++;
		}
		else
		{
			gameState = GameState.GameOver;
			if (type == GameOverType.Win && Var.currentLevel >= Var.rateLevel)
			{
				Var.needsRateUs = true;
			}
			// Saving happens only on a final game over; a revive saves nothing yet.
			Var.Save();
		}

		MenuScreen.Open(The.gameUI.gameOver, true);
		The.gameOver.DoGameOver();
	}

	public void Revive()
	{
		gameState = GameState.InGame;
		// Reviving adds cars but does not restart driving; ContinueRevive brings the next car.
		parkingsLeft += SayKit.gameConfig.additionalReviveCars;
		The.policeCar.gameObject.SetActive(false);
		MenuScreen.Open(The.gameUI.inGame, true);
		The.gameUI.RefreshParkingSpotsLeftText();
		The.gameUI.tapToContinueScreen.SetActive(true);
	}

	public void ContinueRevive()
	{
		The.player.NextCar();
	}

	public void Reset(GameState state)
	{
		// The level advances only when the session ended as a win; resetting from a revive or in
		// the middle of a game keeps the level.
		if (gameState == GameState.GameOver && gameOverType == GameOverType.Win)
		{
			Var.currentLevel++;
		}
		Var.Save();

		if (shouldShowGameOverInterstitial && !Var.isNoAdsPurchased())
		{
			SayKit.showInterstitial("game_over");
		}

		gameState = state;
		Time.timeScale = 1f;
		// Reloading the scene rebuilds the scene's objects; static fields such as gameState carry
		// over, and Start reads them.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public VehicleSkin GetNextCar(SaveCar[] saveCars)
	{
		List<VehicleSkin> skins = new List<VehicleSkin>();
		foreach (SaveCar saveCar in saveCars)
		{
			VehicleSkin skin = Var.GetCar(saveCar);
			if (skin)
			{
				skins.Add(skin);
			}
		}
		// Saved cars for which Var.GetCar returns no skin are skipped.
		return GetNextCar(skins.ToArray());
	}

	// A car drawn by rarity weight; the lucky wheel favours new cars and cars of this city
	public VehicleSkin GetNextCar(VehicleSkin[] skins, bool luckyWheel = false)
	{
		float[] weights = new float[skins.Length];
		float total = 0;
		for (int i = 0; i < skins.Length; i++)
		{
			weights[i] = GetSpawnWeight(skins[i].rarity);
			if (luckyWheel)
			{
				string carName = skins[i].carName;
				// A car not yet unlocked, matched by name, gets the new-car bonus, and a car whose
				// home is this city gets the location bonus; the two bonuses can stack.
				if (!Var.unlockedCars.Exists(car => car.carName == carName))
				{
					weights[i] += Var.newCarSpawnWeightBonus;
				}
				if (skins[i].homeLocation == The.world.currentEnvironment.locationType)
				{
					weights[i] += Var.currentLocationSpawnBonus;
				}
			}
			total += weights[i];
		}

		// This is a roulette draw: each weight is a slice of the total, and subtracting slices
		// from a random point picks the slice it falls in. For example, weights 3 and 1 give a
		// total of 4; a draw of 3.2 leaves 0.2 after the first and -0.8 after the second, so the
		// second is picked.
		float rand = Random.value * total;
		for (int i = 0; i < skins.Length; i++)
		{
			rand -= weights[i];
			if (rand < 0)
			{
				return skins[i];
			}
		}
		// This is reached only if rand stays at zero or above after every slice, as when
		// Random.value is 1; the last skin is then returned.
		return skins[skins.Length - 1];
	}

	static float GetSpawnWeight(CarRarity rarity)
	{
		switch (rarity)
		{
			case CarRarity.Rare: return SayKit.gameConfig.rareCarSpawnWeight;
			case CarRarity.Epic: return SayKit.gameConfig.epicCarSpawnWeight;
			case CarRarity.Legendary: return SayKit.gameConfig.legendaryCarSpawnWeight;
			// Common, and any rarity not listed here, use the common weight.
			default: return SayKit.gameConfig.commonCarSpawnWeight;
		}
	}

	public static void SetLayerRecursively(GameObject obj, int layer)
	{
		// Sets the layer on the object and, depth first, on every descendant.
		obj.layer = layer;
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, layer);
		}
	}

	public static void ShowLeaderboard()
	{
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(GPGSIds.leaderboard_best_level);
	}
}
