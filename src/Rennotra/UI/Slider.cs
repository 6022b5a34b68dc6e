/*
 * Drives a draggable slider that stores a normalized value from 0 to 1 and maps it onto valueMin
 * to valueMax. A pointer down on the object marks it grabbed. Then, each LateUpdate, the mouse
 * position is turned into a fraction along the chosen axis, clamped, and redrawn, and
 * OnValueUpdate is called when the value changes. The drag ends once mouse button 0 is no longer
 * held. Refresh places the handle, stretches the fill and writes the label; it also finds the root
 * canvas, whose camera the drag conversion needs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Rennotra.UI
{
	public class Slider : MonoBehaviour, IPointerDownHandler
	{
		public enum Direction { Horizontal, Vertical }
		public Direction direction = Direction.Horizontal;
		[Header("Slider rects")]
		public RectTransform sliderRect;
		public RectTransform fillRect;
		public RectTransform handle;
		[Header("Value")]
		public float valueMin = 0;
		public float valueMax = 1;
		[Range(0, 1)]
		public float value = 0.5f;
		[Range(0, 5)]
		public int digitsAfterComa = 2;
		public Text valueText;
		public string valueTextPrefix;
		public string valueTextSuffix;
		/// <summary>
		/// Set by Grab and cleared by Release; LateUpdate tracks the pointer only while it is true.
		/// </summary>
		internal bool grabbed;
		internal Canvas rootCanvas;
		
		public bool interactive = true;
		
		void Awake()
		{
			Refresh ();
		}

		void LateUpdate()
		{
			//No point if interactive is disabled.
			if (!interactive)
			{
				return;
			}

			if (grabbed && rootCanvas)
            {
	            float lastValue = value;

                //Get mouse positions
                Vector2 anchoredPos;
				// The pointer is converted into sliderRect's local space, so the result is
				// measured from its pivot.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(sliderRect, Input.mousePosition, rootCanvas.worldCamera, out anchoredPos);

                //Calculate normalized value
                switch (direction)
                {
                    // Example: width 200, pivot 0.5 and local x 50 give 50/200 + 0.5 = 0.75. Left
                    // of the rect goes below 0 and is clamped afterwards.
                    case Direction.Horizontal: value = anchoredPos.x / sliderRect.sizeDelta.x + sliderRect.pivot.x; break;
                    case Direction.Vertical: value = anchoredPos.y / sliderRect.sizeDelta.y + sliderRect.pivot.y; break;
                }

                //Clamp the value
                value = Mathf.Clamp01(value);
                       
                //Invoke callbacks if there were changes
                if (lastValue != value)
                {
	                // Only the drag path calls this hook; SetRangeValue does not.
	                OnValueUpdate();
                }

                //Refresh slider visuals
                Refresh();

				//Mouse button is not pressed
				if (!Input.GetMouseButton(0))
				{
					// The release check comes after the move, so the last held position is still
					// applied.
					Release();
				}
			}
		}
		
		void Refresh()
		{
			//Root canvas
			if (rootCanvas == null)
			{
				// The canvas is found once and kept, and LateUpdate does nothing until it is set.
				rootCanvas = UI.GetParentCanvas (transform);
			}

			if (sliderRect && handle)
			{
				Vector2 pos = Vector2.zero;
				Vector2 fillSize = Vector2.zero;

				//Fill size
				if (fillRect)
				{
					fillSize = fillRect.sizeDelta;
				}

                //Calculcate position and size based on value
                switch (direction)
                {
                    // The handle is anchored at the left middle, so its x runs from 0 to the rect
                    // width. Example: value 0.75 on width 200 puts it at x 150 and makes the fill
                    // 150 wide at its own height.
                    case Direction.Horizontal:
                        handle.anchorMax = new Vector2(0, 0.5f);
                        handle.anchorMin = new Vector2(0, 0.5f);
                        pos = new Vector2(Mathf.Lerp(0, sliderRect.sizeDelta.x, value), 0);
                        fillSize = new Vector2(pos.x, fillSize.y);
                        break;

                    case Direction.Vertical:
                        handle.anchorMax = new Vector2(0.5f, 0);
                        handle.anchorMin = new Vector2(0.5f, 0);
                        pos = new Vector2(0, Mathf.Lerp(0, sliderRect.sizeDelta.y, value));
                        fillSize = new Vector2(fillSize.x, pos.y);
                        break;
                }
				
				//Apply positions and sizes
                handle.anchoredPosition = pos;
				if (fillRect)
				{
					fillRect.sizeDelta = fillSize;
				}
                
				//Slider value text
				if (valueText)
				{
					// The label shows the range value, not the fraction. Example: range 0 to 10,
					// value 0.75 and 2 digits show 7.50 between the prefix and suffix.
					valueText.text = valueTextPrefix + GetRangeValue().ToString("F" + digitsAfterComa.ToString()) + valueTextSuffix;
				}
			}
		}

		public virtual void OnValueUpdate()
		{
		}

		public void SetRangeValue(float newValue)
		{
			// InverseLerp clamps to 0 to 1, so values outside the range pin the handle to an end;
			// equal bounds give 0.
			value = Mathf.InverseLerp(valueMin, valueMax, newValue);
			Refresh();
		}
		
		public float GetRangeValue()
		{ 
			// Maps the fraction back onto the range, the inverse of SetRangeValue for values
			// inside it.
			return valueMin + value * (valueMax - valueMin);
		}

		public virtual void OnPointerDown(PointerEventData eventData)
	    {
		    //No point if interactive is disabled.
		    if (interactive == false)
		    {
			    return;
		    }

			Grab();
	    }

		/// <summary>
		/// Grabbing again while already grabbed changes nothing.
		/// </summary>
		public virtual void Grab()
	    {
		    if (grabbed)
		    {
			    return;
		    }
		    
		    grabbed = true;
	    }

		public virtual void Release()
		{
			if (grabbed == false)
			{
				return;
			}
			
			grabbed = false;
		}
	}
}
