/*
 * Keeps this RectTransform over a world point every LateUpdate, in the editor as well. It follows
 * either a Transform's live position or a fixed vector. The canvas is looked up only when none is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode()]
[RequireComponent(typeof(RectTransform))]
public class WorldToCanvasRect : MonoBehaviour
{
	public enum FollowType { Transform, Vector3 }
	public FollowType followType;
	public RectTransform canvasRect;
	public Transform transformTarget;
	public Vector3 vectorTarget;
	public RectTransform rect;
	public bool clamp;

	public virtual void LateUpdate()
	{
		Refresh();
	}

	public void Refresh()
	{
		rect = (RectTransform)transform;

		if (!canvasRect)
		{
			Canvas parentCanvas = Rennotra.UI.UI.GetParentCanvas(transform);
			if (parentCanvas)
			{
				canvasRect = (RectTransform)parentCanvas.transform;
			}
		}

		if (!rect || !canvasRect)
		{
			return;
		}

		if (followType == FollowType.Transform && transformTarget)
		{
			// Transform mode copies the position into vectorTarget, so without a target the last
			// copied point is kept.
			vectorTarget = transformTarget.position;
		}
		rect.anchoredPosition = Rennotra.UI.UI.WorldToCanvas(rect, vectorTarget, canvasRect, clamp);
	}
}
