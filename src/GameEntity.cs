using UnityEngine;

// A pooled world object: made once into the pool, placed with Create, put away with Kill
public class GameEntity : MonoBehaviour
{
	public static Transform pool;

	internal bool created;

	const float killDistance = 10f; // How far behind the camera an entity is recycled

	protected virtual void Awake()
	{
		The.world.pooledObjects.Add(this);
	}

	public virtual void Setup()
	{
	}

	public virtual void Create()
	{
		created = true;
		gameObject.SetActive(true);
	}

	public virtual void Create(Vector3 position, Quaternion rotation)
	{
		transform.position = position;
		transform.rotation = rotation;
		Create();
	}

	public virtual void Kill()
	{
		created = false;
		gameObject.SetActive(false);
	}

	// Called by the world each frame while active
	public virtual void Loop()
	{
		if (transform.position.z < The.camera.transform.position.z - killDistance)
		{
			Kill();
		}
	}
}
