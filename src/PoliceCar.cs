/*
 * Waits hidden until Arrest, then starts startDistance behind a point just behind the player's car
 * and eases to that point over driveInTime with the siren playing. It then ends the game as an
 * illegal-park loss that can be revived.
 */
using System.Collections;
using UnityEngine;

// After an illegal park it drives up behind the player with its siren, then the game is lost
public class PoliceCar : Vehicle
{
	public float startDistance = 20f;
	public float driveInTime = 2f;

	protected override void Awake()
	{
		The.policeCar = this;
	}

	public void Arrest()
	{
		gameObject.SetActive(true);
		StartCoroutine(ArrestSequence());
	}

	IEnumerator ArrestSequence()
	{
		// The stop point is the car's length plus policeOffset behind the player along z.
		Vector3 target = The.player.transform.position - new Vector3(0, 0, The.player.skin.vehicleLength + Var.policeOffset);
		Vector3 start = target - new Vector3(0, 0, startDistance);
		transform.position = start;
		state = State.Driving;
		Audio.PlayClip(The.resources.sounds.policeSiren);
		Audio.PlayClip(The.resources.sounds.policeDriveIn);

		float t = 0;
		while (t < 1)
		{
			t = Mathf.Min(1, t + Time.deltaTime / driveInTime);
			transform.position = Vector3.Lerp(start, target, Mathf.SmoothStep(0, 1, t));
			yield return null;
		}
		state = State.Parked;
		The.gameLogic.GameOver(LoseType.IllegalPark, GameOverType.Lose, true);
	}
}
