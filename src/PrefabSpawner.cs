/*
 * Instantiates one prefab, or one picked by index from a list, during Awake, during Start, or when
 * Spawn is called. Both Spawn overloads end in SpawnTransform, which either swaps this object for
 * the instance or builds a pose from the spawner, the prefab's stored transform or fixed defaults.
 * Position, rotation and scale each choose their source separately.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour {

	/// <summary> When to spawn the prefab </summary>
	public enum SpawnType  {
		/// <summary> Spawns prefab when this component awakes </summary>
		OnAwake,
		/// <summary> Spawns prefab when this component starts </summary>
		OnStart,
		/// <summary> Manual spawn, call Spawn() function or Spawn(id) to spawn from prefabList </summary>
		Manually
	}

	/// <summary>  Use to set the position, rotation or scale to the original values </summary>
	public enum TransformType {
		/// <summary> Transformation origin will be the transform of this spawner or Spawn Transform </summary>
		Spawner,
		/// <summary> Transformation origin will be the original transform of Prefab/s </summary>
		Original,
		/// <summary> Resets to zero position, identity rotation and unit scale </summary>
		Reset
	}

	/// <summary> When to spawn the prefab </summary>
	public SpawnType spawn;
	/// <summary> The prefab that will be spawned </summary>
	public Transform prefab;
	/// <summary> used when spawning from list by id </summary>
	public Transform[] prefabList;
	/// <summary> The prefab instance will replace this instance </summary>
	public bool replace=false;
	[Header("Spawn transformation")]
	/// <summary> Transform that will be used as origin of the prefab spawning </summary>
	public Transform spawnTransform;
	/// <summary> The prefab will hae the spawnTransform/spawner set to parent </summary>
	public bool setSparent = false;
	/// <summary> Position origin of the spawned prefab </summary>
	public TransformType position;
	/// <summary> Rotation origin of the spawned prefab </summary>
	public TransformType rotation;
	/// <summary> Scale origin of the spawned prefab </summary>
	public TransformType scale;
	
	
	void Awake(){
		if(spawn == SpawnType.OnAwake){
			this.Spawn();
		}
	}
	
	void Start () {
		if(spawn == SpawnType.OnStart){
			this.Spawn();
		}
	}

	/// <summary> Spawn the set prefab </summary>
	public Transform Spawn(){
		// No prefab assigned returns null, so callers must check the result.
		if(!prefab){
			return null;
		}
		
		return this.SpawnTransform(prefab);
	}

	/// <summary> Spawn a prefab from the prefab list by id </summary>
	public Transform Spawn(int id){
		// Out-of-range ids return null rather than throwing: with three entries, ids 0 to 2 spawn
		// and -1 or 3 give null.
		if(prefabList == null || prefabList.Length == 0 || id < 0 || id >= prefabList.Length){
			return null;
		}
		
		return this.SpawnTransform(prefabList[id]);
	}
	
	Transform SpawnTransform(Transform trans){
		Transform spawned = null;
		
		// Replace mode ignores every transform setting: the instance takes this object's pose,
		// parent and local scale. This GameObject is then destroyed at the end of the frame, and
		// the returned instance stays usable because it is not its child.
		if(replace){
			spawned = Instantiate(trans, transform.position, transform.rotation);
			spawned.SetParent(transform.parent);
			spawned.localScale = transform.localScale;
			Destroy(gameObject);
		}else{					
			// These are the Reset values; each switch below overwrites them only for its chosen
			// origin.
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			Vector3 sca = Vector3.one;

			switch (this.position) {
				case TransformType.Spawner:
					// Without spawnTransform the spawner itself is used: a spawner at (2,0,3)
					// gives pos (2,0,3).
					if(spawnTransform){
						pos = spawnTransform.position;
					}else{
						pos = transform.position;
					}
					break;
				case TransformType.Original:
					pos = trans.position;
					break;
				case TransformType.Reset:
					pos = Vector3.zero;
					break;
			}
			switch (this.rotation) {
				case TransformType.Spawner:
					if(spawnTransform){
						rot = spawnTransform.rotation;
					}else{
						rot = transform.rotation;
					}
					break;
				case TransformType.Original:
					rot = trans.rotation;
					break;
				case TransformType.Reset:
					rot = Quaternion.identity;
					break;
			}
			switch (this.scale) {
				case TransformType.Spawner:
					if(spawnTransform){
						// Spawner scale is the world scale, while Original takes the prefab's
						// local scale.
						sca = spawnTransform.lossyScale;
					}else{
						sca = transform.lossyScale;
					}
					break;
				case TransformType.Original:
					sca = trans.localScale;
					break;
				case TransformType.Reset:
					sca = Vector3.one;
					break;
			}

			spawned = Instantiate(trans, pos, rot);
			
			// SetParent keeps the world pose, so parenting does not move the instance; scale is
			// assigned afterwards and so is relative to the new parent.
			if(this.setSparent){
				if(spawnTransform){
					spawned.SetParent(spawnTransform);
				}else{
					spawned.SetParent(transform);
				}
			}
			spawned.localScale = sca;
		}
		
		return spawned;
	}
	
	void OnDrawGizmos() {
		// Draws a translucent green unit cube matching the spawner's pose and world scale, so the
		// spawn point shows in the editor.
		Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
		Gizmos.color = new Color(0.0f, 0.75f, 0.0f, 0.7f);
		Gizmos.DrawCube(Vector3.zero, Vector3.one);
	}
}
