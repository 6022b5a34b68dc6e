/*
 * Each frame, in the editor as well, sets a camera's pixelRect to this RectTransform's area so the
 * camera's view fills that interface panel. Canvas units are multiplied by the canvas scale factor
 * to get pixels.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode()]
public class UICameraRect : MonoBehaviour
{
	public Camera _camera;
	
	private Canvas canvas;

	void LateUpdate()
	{
		if (_camera && transform is RectTransform && (transform.parent != null || transform.parent is RectTransform))
		{
			if (!canvas)
			{
				canvas = GetComponentInParent<Canvas>();
			}

			float uiScale = 1;

			if (canvas && _camera != null && _camera.gameObject.activeInHierarchy)
			{
				uiScale = canvas.scaleFactor;

				RectTransform rectTransform = (RectTransform)transform;
                
				RectTransform canvasRect = (RectTransform)canvas.transform;
				
				float relativeW = rectTransform.anchoredPosition.x * uiScale;
				float relativeH = rectTransform.anchoredPosition.y * uiScale;
				
				Vector2 targetSize = new Vector2(rectTransform.sizeDelta.x * uiScale, rectTransform.sizeDelta.y * uiScale);
				// The anchored position plus anchorMin times the canvas size locates the rect's
				// centre; subtracting half the size gives the lower-left corner. Example: 1000x500
				// canvas, anchors 0.5, position (0,0), size 200x100, scale 1 gives a corner of
				// (400,200).
				Vector2 pos = new Vector2(relativeW - targetSize.x * 0.5f + canvasRect.sizeDelta.x * rectTransform.anchorMin.x * uiScale, relativeH - targetSize.y * 0.5f + canvasRect.sizeDelta.y * rectTransform.anchorMin.y * uiScale);
				
				_camera.pixelRect = new Rect(pos, targetSize); 
			}
		}
	}
}
