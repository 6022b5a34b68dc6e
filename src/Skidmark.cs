using UnityEngine;

// Tyre marks a sliding car leaves on the road (a LineRenderer), gone after a while
[RequireComponent(typeof(LineRenderer))]
public class Skidmark : MonoBehaviour
{
	public float lifetime = 5f;

	LineRenderer line;
	float time;

	void Awake()
	{
		line = GetComponent<LineRenderer>();
		line.positionCount = 0;
	}

	public void AddPoint(Vector3 point)
	{
		line.positionCount++;
		line.SetPosition(line.positionCount - 1, point);
	}

	void Update()
	{
		time += Time.deltaTime;
		if (time > lifetime)
		{
			Destroy(gameObject);
		}
	}
}
