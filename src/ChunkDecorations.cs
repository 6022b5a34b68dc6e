using UnityEngine;

// A set of props for a world chunk; the chunk picks one at random and places it on itself
public class ChunkDecorations : MonoBehaviour
{
}
