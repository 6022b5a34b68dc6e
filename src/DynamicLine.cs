/*
 * Feeds the world positions of a list of transforms into the attached LineRenderer each time it is
 * about to render, in play mode and in the editor, and keeps the line's point count equal to the
 * list's length.
 */
using UnityEngine;

//file will always be run, even in editor
[RequireComponent(typeof(LineRenderer))]
[ExecuteInEditMode]
public class DynamicLine : MonoBehaviour
{
    internal LineRenderer line;

    [Reorderable]
    public Transform[] points;

    void Awake()
    {
        if (!line) line = GetComponent<LineRenderer>();
    }

    void OnWillRenderObject()
    {
        // Fewer than two transforms make no line segment, so the renderer is left as it was.
        if (points != null && points.Length > 1)
        {
            //fix to prevent LineRenderer erroneously resetting number of points
            if (line.positionCount != points.Length)
            {
                line.positionCount = points.Length;
            }
            UpdatePoints();
        }
    }

    void UpdatePoints()
    {
        if (line.positionCount != points.Length || !line)
            return;

        var numPoints = line.positionCount;
        var newPoints = new Vector3[numPoints];
        for (int i = 0; i < numPoints; i++)
        {
            // A null entry leaves that point at the default zero vector, the world origin.
            if (points[i] != null) newPoints[i] = points[i].transform.position;
        }
        line.SetPositions(newPoints);
    }

    void OnValidate()
    {
        if (!line) line = GetComponent<LineRenderer>();
    }
}
