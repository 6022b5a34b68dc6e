/*
 * Extends the standalone input module to report the object hit by the last raycast for a pointer,
 * or null when that pointer has no recorded event data.
 */
using UnityEngine.EventSystems;
using UnityEngine;

[System.Serializable]
public class StandaloneInputModuleV2 : StandaloneInputModule
{
    public GameObject GameObjectUnderPointer(int pointerId)
    {
        PointerEventData lastPointerData = GetLastPointerEventData(pointerId);
        return lastPointerData != null ? lastPointerData.pointerCurrentRaycast.gameObject : null;
    }

    public GameObject GameObjectUnderPointer()
    {
        // kMouseLeftId picks the left mouse button's pointer.
        return GameObjectUnderPointer(kMouseLeftId);
    }
}
