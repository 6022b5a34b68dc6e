/*
 * Asset menu entry holding start, middle and end piece prefabs.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Parking Game/Side lane")]
public class VariableLengthTile : ScriptableObject
{
    public GameObject startPiece;
    public GameObject MiddlePiece;
    public GameObject endPiece;
}
