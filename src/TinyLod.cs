/*
 * Swaps the mesh on a MeshFilter by distance to the rendering camera, using meshes ordered nearest
 * first, and clears the mesh beyond the visibility range.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class TinyLod : MonoBehaviour {
	[Reorderable]
	public Mesh[] meshes;
	MeshFilter filter;
	public static float maxDistance = 400;
	public static float visibilityDistance = 500;
	public float distanceMultiplier = 1f;
	public bool hideInDistance = true;

	void OnEnable() {
		GetMeshFilter();
	}

	void OnValidate() {
		GetMeshFilter();
	}

	void OnWillRenderObject() {
		if (meshes == null || null == Camera.main) {
			return;
		}
		var amount = meshes.Length;
		if (filter && amount > 0) {
			var distance = Vector3.Distance(transform.position, Camera.current.transform.position);
			if (distance < visibilityDistance * distanceMultiplier) {
				var distanceNormalized = Mathf.InverseLerp(0, maxDistance * distanceMultiplier, distance);
				// maxDistance is split into equal bands, one per mesh; for example, 3 meshes,
				// maxDistance 400 and distance 150 give 0.375 × 3, floored to index 1.
				var meshId = Mathf.Clamp(Mathf.FloorToInt(distanceNormalized * amount), 0, amount - 1);
				filter.sharedMesh = meshes[meshId];
			} else if (hideInDistance) {
				filter.sharedMesh = null;
			}
		}
	}

	void GetMeshFilter() {
		if (!filter) {
			filter = GetComponent<MeshFilter>();
			if (meshes == null || (meshes != null && meshes.Length == 0)) {
				// With no meshes assigned, the list becomes the filter's current mesh, so there is
				// always one level.
				meshes = new Mesh[] { filter.sharedMesh };
			}
		}
	}


}
