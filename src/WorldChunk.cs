/*
 * Pooled road segment that stays in World.worldChunks while created, holds the road piece linked
 * by SpawnChunk, and reports whether a transform lies inside that road's obstacle. Setup hides
 * both backgrounds, adds a random decoration, runs the PrefabSpawners and batches the chunk.
 */
using UnityEngine;

public class WorldChunk : GameEntity
{
	public ChunkDecorations[] decorations;
	public ChunkType type;
	public GameObject rightBackground;
	public GameObject leftBackground;

	internal RoadPiece road;
	internal ChunkDecorations decoration;

	/// <summary>
	/// Keeps worldChunks matching live chunks, which TestObstacle and CanExistOnRoad scan.
	/// </summary>
	public override void Create()
	{
		base.Create();
		The.world.worldChunks.Add(this);
	}

	public override void Kill()
	{
		base.Kill();
		The.world.worldChunks.Remove(this);
	}

	public void EnableBackground()
	{
		// Shows the background on the side of the player's x; x at 0 counts as left.
		if (The.player.transform.position.x > 0)
		{
			if (rightBackground)
			{
				rightBackground.SetActive(true);
			}
		}
		else
		{
			if (leftBackground)
			{
				leftBackground.SetActive(true);
			}
		}

		The.world.Batch();
	}

	/// <summary>
	/// Point test with strict bounds on the obstacle range, mirrored by the road's x-scale sign
	/// like World.TestObstacle.
	/// </summary>
	public RoadPiece RoadObstacleContains(Transform targetTransform)
	{
		if (!road)
		{
			return null;
		}

		if (road.obstacleLeft || road.obstacleRight)
		{
			Vector3 pos = targetTransform.position;
			float directionMod = Mathf.Sign(road.transform.localScale.x);
			if (pos.z > (road.transform.position.z + road.obstacleStart))
			{
				if (pos.z < (road.transform.position.z + road.obstacleEnd))
				{
					if ((pos.x * directionMod < 0 && road.obstacleLeft) ||
						(pos.x * directionMod > 0 && road.obstacleRight))
					{
						return road;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// False when any live chunk's obstacle contains the transform.
	/// </summary>
	public static bool CanExistOnRoad(Transform targetTransform)
	{
		foreach (WorldChunk chunk in The.world.worldChunks)
		{
			if (chunk.RoadObstacleContains(targetTransform))
			{
				return false;
			}
		}

		return true;
	}

	public override void Setup()
	{
		if (leftBackground)
		{
			leftBackground.SetActive(false);
		}
		if (rightBackground)
		{
			rightBackground.SetActive(false);
		}

		if (decorations.Length > 0)
		{
			decoration = Instantiate(decorations[Random.Range(0, decorations.Length)], transform.position, transform.rotation);
			decoration.transform.SetParent(transform);
		}

		var spawners = transform.GetComponentsInChildren<PrefabSpawner>();
		foreach (var spawner in spawners)
		{
			spawner.Spawn();
		}

		The.world.BatchChildren(gameObject);
	}
}
