// Stand-in for UnityEngine's LayerMask: only the type, for the fields that hold one; no layers or masks here.
namespace UnityEngine
{
    public struct LayerMask
    {
    }
}
