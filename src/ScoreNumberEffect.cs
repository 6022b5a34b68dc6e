using UnityEngine;
using UnityEngine.UI;

// The "+$amount" that rises where a car parked, then hides until the next park
public class ScoreNumberEffect : MonoBehaviour
{
	public Text text;
	public Vector3 offset = new Vector3(0, 1.5f, 0);
	public float riseSpeed = 1f;
	public float lifetime = 1f;

	float time;

	public void Show(int amount, Vector3 position)
	{
		text.text = "+$" + amount;
		transform.position = position + offset;
		time = 0;
		gameObject.SetActive(true);
	}

	void Update()
	{
		time += Time.deltaTime;
		transform.position += Vector3.up * riseSpeed * Time.deltaTime;
		if (time >= lifetime)
		{
			gameObject.SetActive(false);
		}
	}
}
