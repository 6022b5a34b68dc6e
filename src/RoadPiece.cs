/*
 * Road piece setup: Setup applies the current environment's road material to its renderers,
 * scatters random crack meshes inside each crack volume, and then batches its children through the
 * world. On Start, it kills each vehicle with a box collider that overlaps the obstacle span on a
 * blocked side, and records where that side becomes free.
 */
using DG.Tweening;
using Rennotra.Math;
using UnityEngine;

public class RoadPiece : GameEntity
{
    public MeshRenderer[] roadMeshRends;

    public bool randomSide;

	#region Road Cracks
	[Header("Cracks")]
	public MeshFilter crackTemplate;
	public Transform[] crackVolumes;

	public ChunkType type;
	#endregion road cracks

	#region Obstacles
	[Header("Obstacles")]
	public bool obstacleLeft;
	public bool obstacleRight;
	public float obstacleStart = 0;
	public bool allowCarGeneration = true;
	public bool allowParking = true;
	#endregion obstacles

	[Header("Conditions of spawning")]
	[Range(0, 1)]
	public float chanceOfSpawning = 1;

	public float crackMinSize = .8f;
	public float crackMaxSize = 1.5f;
	public float crackHeight = -0.03f;
	public float obstacleEnd = 10;

	public override void Setup()
    {
		Environment environment = The.world.currentEnvironment;

		// Without an environment road material, the prefab's own materials stay.
		if(environment.roadMaterial)
        {
			foreach(var mr in roadMeshRends)
            {
				mr.sharedMaterial = environment.roadMaterial;
            }
        }

		GenerateCracks();

		// Runs last, so the crack children created above already exist.
		The.world.BatchChildren(gameObject);
    }

	private void Start()
	{
		foreach (var v in The.world.vehicles)
		{
			if (!v.skin.boxCollider)
				continue;

			Vector3 vp = v.transform.position;
			Vector3 vSize = v.skin.boxCollider.size * .5f;

			// Z overlap of vehicle and obstacle span, both offset from the piece's z; e.g. piece z
			// 100, span 0–10, vehicle z 108 half-length 2: 110>100 and 106<110, so it overlaps.
			if (vp.z + vSize.z > transform.position.z + obstacleStart)
			{
				if (vp.z - vSize.z < transform.position.z + obstacleEnd)
				{
					// The x scale's sign flips sides when the piece is mirrored.
					if ((obstacleLeft && vp.x * Mathf.Sign(transform.localScale.x) < 0) || (obstacleRight && vp.x * Mathf.Sign(transform.localScale.x) > 0))
					{
						if (vp.x < 0)
						{
							// Stored z is the obstacle end plus the vehicle's half-length.
							The.world.lastLeftSidePosition = transform.position.z + obstacleEnd + vSize.z;
						}
						else
						{
							The.world.lastRightSidePosition = transform.position.z + obstacleEnd + vSize.z;
						}
						v.Kill();
					}
				}
			}
		}
	}

	void GenerateCracks()
	{
		// Clones inherit the inactive state until enabled below.
		crackTemplate.gameObject.SetActive(false);
		foreach (Transform volume in crackVolumes)
		{
			// Integer overload excludes the maximum: 5 to 9 cracks per volume.
			int amount = Random.Range(5, 10);
			for (int i = 0; i < amount; i++)
			{
				MeshFilter mf = Instantiate(crackTemplate);
				mf.transform.SetParent(transform);
				Vector3 position = Rand.RandomInsideTransform(volume);
				position.y = transform.position.y + crackHeight;
				mf.transform.position = position;
				mf.transform.localScale = Vector3.one * Random.Range(crackMinSize, crackMaxSize);
				// Integer overload gives whole degrees 0 to 359.
				mf.transform.rotation = Quaternion.Euler(0f, Random.Range(0, 360), 0f);

				var meshes = The.world.currentEnvironment.crackMeshes;
				mf.sharedMesh = meshes[Random.Range(0, meshes.Length)];
				if(The.world.currentEnvironment.crackMaterial)
                {
					mf.GetComponent<MeshRenderer>().sharedMaterial = The.world.currentEnvironment.crackMaterial;
				}

				mf.gameObject.isStatic = true;
				mf.gameObject.SetActive(true);
			}
		}
	}

	private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		// Green bars mark obstacleStart and obstacleEnd in the editor.
		Vector3 size = new Vector3(6, .1f, .1f);
		Gizmos.DrawCube(transform.position + new Vector3(0, 0, this.obstacleStart), size);
		Gizmos.DrawCube(transform.position + new Vector3(0, 0, this.obstacleEnd), size);
	}

}
