/*
 * Reports whether the pointer position is over anything the current EventSystem's raycasters hit,
 * so game input can ignore presses aimed at the interface. Any hit counts, and the call needs an
 * EventSystem in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchControls : MonoBehaviour {

    public static bool IsPointerBlocked()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }
}
