/*
 * Moves the player's car forward at its current speed while in game. A press runs a parking slide
 * to one side that slows the car to a stop, then asks GameLogic to judge the stop. The direction
 * comes from the screen half pressed or, without manual direction, from the nearest free spot
 * ahead. With hold-to-drift, releasing during the slide returns the car to the lane at full speed.
 * Unless passing is allowed, driving past a free spot ends the game.
 */
using System.Collections;
using UnityEngine;

// The car the player drives along +z while in game; a press parks it to one side
public class Player : Vehicle
{
	public float parkDuration = 0.5f;

	internal bool autoPlay;
	internal float speed;

	/// <summary>
	/// Only registers itself as The.player; the base Awake is not called.
	/// </summary>
	protected override void Awake()
	{
		The.player = this;
	}

	// Drives one of the selected cars
	public void GenerateSkin()
	{
		GenerateSkin(The.gameLogic.GetNextCar(Var.selectedCars.ToArray()));
	}

	public void Drive()
	{
		speed = Var.carSpeed;
		state = State.Driving;
	}

	// The next car takes over in the lane and drives on
	public void NextCar()
	{
		// Stopping coroutines first ends any BackToLane still running, so it cannot pull the new
		// car's speed or x.
		StopAllCoroutines();
		GenerateSkin();
		SetX(0);
		Drive();
	}

	void Update()
	{
		if (GameLogic.gameState != GameState.InGame)
		{
			return;
		}

		if (state == State.Driving || state == State.Parking)
		{
			// Both Driving and Parking move the car forward; during Parking the speed falls to
			// zero as the slide goes on.
			transform.position += Vector3.forward * speed * Time.deltaTime;
		}

		if (state != State.Driving)
		{
			return;
		}

		if (Input.GetMouseButtonDown(0) && !TouchControls.IsPointerBlocked())
		{
			StopAllCoroutines();
			StartCoroutine(Park(GetParkDirection()));
		}
		else if (!SayKit.gameConfig.canPassParkingSpots)
		{
			foreach (ParkingSpot spot in The.world.activeParkingSpots)
			{
				// A free spot is missed once its centre is more than parkingSpaceBuffer behind the
				// car; passed marks it so that it can trigger only once.
				if (spot.IsFree && !spot.passed && spot.transform.position.z + Var.parkingSpaceBuffer < transform.position.z)
				{
					spot.passed = true;
					state = State.Idle;
					speed = 0;
					Audio.PlayClip(The.resources.sounds.missParking);
					The.gameLogic.GameOver(LoseType.DidntPark, GameOverType.Lose, true);
					break;
				}
			}
		}
	}

	// The screen half pressed, or the side of the nearest free spot ahead
	ParkDirection GetParkDirection()
	{
		ParkDirection dir = Input.mousePosition.x < Screen.width / 2f ? ParkDirection.Left : ParkDirection.Right;
		if (Var.manualDirection)
		{
			return dir;
		}

		float nearest = float.PositiveInfinity;
		foreach (ParkingSpot spot in The.world.activeParkingSpots)
		{
			float distance = spot.transform.position.z - transform.position.z;
			if (spot.IsFree && distance > 0 && distance < nearest)
			{
				nearest = distance;
				dir = spot.transform.position.x < 0 ? ParkDirection.Left : ParkDirection.Right;
			}
		}
		return dir;
	}

	IEnumerator Park(ParkDirection dir)
	{
		state = State.Parking;
		Audio.PlayClip(skin.tireStrechGroup ? skin.tireStrechGroup : The.resources.sounds.skid);
		Skidmark skidmark = Instantiate(The.resources.prefabs.skidmark, transform.position, transform.rotation);

		float startX = transform.position.x;
		// The slide ends at roadWidth on the chosen side; JudgeStop compares only z, so the x
		// value is for looks.
		float targetX = dir == ParkDirection.Left ? -Var.roadWidth : Var.roadWidth;
		float startSpeed = speed;
		float t = 0;
		while (t < 1)
		{
			yield return null;
			if (Var.holdToDrift && Input.GetMouseButtonUp(0))
			{
				StartCoroutine(BackToLane());
				yield break;
			}
			// t advances by frame time over parkDuration, so speed and x both change linearly,
			// over 0.5 s by default.
			t = Mathf.Min(1, t + Time.deltaTime / parkDuration);
			speed = Mathf.Lerp(startSpeed, 0, t);
			SetX(Mathf.Lerp(startX, targetX, t));
			skidmark.AddPoint(transform.position);
		}

		state = State.Parked;
		The.gameLogic.JudgeStop(dir);
	}

	IEnumerator BackToLane()
	{
		state = State.Driving;
		float startX = transform.position.x;
		float startSpeed = speed;
		float t = 0;
		while (t < 1)
		{
			t = Mathf.Min(1, t + Time.deltaTime / parkDuration);
			speed = Mathf.Lerp(startSpeed, Var.carSpeed, t);
			SetX(Mathf.Lerp(startX, 0, t));
			yield return null;
		}
	}

	void SetX(float x)
	{
		Vector3 pos = transform.position;
		pos.x = x;
		transform.position = pos;
	}
}
