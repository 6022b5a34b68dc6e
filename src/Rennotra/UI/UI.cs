/*
 * Holds global interface state and turns world positions into anchored positions on a canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using Rennotra.UI;

namespace Rennotra.UI
{
	public class UI
	{
		public static Canvas mainCanvas;
		/// <summary>
		/// A game-wide switch: when false, every SimpleButton ignores pointer events.
		/// </summary>
		public static bool interactive = true;

		public static Canvas GetParentCanvas(Transform trans)
        {
            // This searches downward from the hierarchy root, so it returns the first Canvas found
            // there, not the nearest parent.
            return trans.root.GetComponentInChildren<Canvas>();
        }

		public static Vector2 WorldToCanvas(RectTransform rect, Transform target, RectTransform canvasRect, bool clampInView = false)
		{
			return WorldToCanvas(rect, target.position, canvasRect, clampInView);
		}

		public static Vector2 WorldToCanvas(RectTransform rect, Vector3 target, RectTransform canvasRect, bool clampInView = false)
		{
			Vector2 anchor = rect.sizeDelta * 0.5f;
			Vector2 pos = Camera.main.WorldToViewportPoint(target);
			
			float hS = canvasRect.sizeDelta.y;
			float wS = canvasRect.sizeDelta.x;
			// Viewport coordinates are rescaled into canvas units measured from the canvas centre.
			// Example: viewport (0.75, 0.5) on an 800x600 canvas gives (200, 0).
			Vector2 result = new Vector2(pos.x * wS - wS * 0.5f, pos.y * hS - hS * 0.5f);
			
			//Clamp in view
			if (clampInView)
			{
				// Clamping keeps the whole rect on screen by pulling its centre in by half its
				// size from each edge.
				result.x = Mathf.Clamp(result.x, -wS * 0.5f + anchor.x, wS * 0.5f - anchor.x);
				result.y = Mathf.Clamp(result.y, -hS * 0.5f + anchor.y, hS * 0.5f - anchor.y);
			}
			
			return result;
		}
	}
}
