/*
 * Turns an object toward the camera being rendered, at the Unity event chosen by rotateOn, either
 * by copying the camera's rotation or by looking along the line from the camera to the object.
 * Pitch can be flattened, roll replaced by a fixed value, and the object placed at a rotated
 * offset from its parent.
 */
using UnityEngine;

//file will always be run, even in editor
[ExecuteInEditMode]
public class Billboard : MonoBehaviour
{
    public bool rotateInEditMode = true;
    public RotationType rotationType = RotationType.CloneRotation;
    public RotationMethod rotateOn = RotationMethod.WillRenderObject;
    public bool rotatePitch = true;
    public bool rotateRoll = false;
    public float roll = 0.0f;
    public Vector3 offset = Vector3.zero;

    public enum RotationType { CloneRotation, RotateTowards }
    public enum RotationMethod { WillRenderObject, LateUpdate, Update, Awake, Start, OnEnable }

    void OnEnable()
    {
        if (rotateOn == RotationMethod.OnEnable)
        {
            Rotate();
        }
    }

    void Awake()
    {
        if (rotateOn == RotationMethod.Awake)
        {
            Rotate();
        }
    }

    void Start()
    {
        if (rotateOn == RotationMethod.Start)
        {
            Rotate();
        }
    }

    void LateUpdate()
    {
        if (rotateOn == RotationMethod.LateUpdate)
        {
            Rotate();
        }
    }

    void Update()
    {
        if (rotateOn == RotationMethod.Update)
        {
            Rotate();
        }
    }

    void OnWillRenderObject()
    {
        // Outside play mode this rotates on every render regardless of rotateOn, so the editor
        // view stays aligned.
        if (rotateOn == RotationMethod.WillRenderObject || !Application.isPlaying)
        {
            Rotate();
        }
    }

    void Rotate()
    {
        // With no camera currently rendering there is nothing to face, so the rotation is left
        // unchanged.
        if (!Camera.current) return;

        var camRot = Camera.current.transform.rotation;
        var camPos = Camera.current.transform.position;
        switch (rotationType)
        {
            case RotationType.CloneRotation:
                {
                    transform.rotation = camRot;
                    break;
                }
            case RotationType.RotateTowards:
                {
                    // Forward points from the camera to the object, matching the facing a copied
                    // camera rotation gives.
                    transform.rotation = Quaternion.LookRotation(transform.position - camPos, Vector3.up);
                    break;
                }
        }

        var tEuler = transform.eulerAngles;
        if (!rotatePitch) tEuler.x = 0f;
        if (!rotateRoll) tEuler.z = roll;
        transform.eulerAngles = tEuler;

        // With offset (0, 1, 0) and no rotation, the object sits 1 unit above its parent; rotating
        // the object rotates the offset with it.
        if (transform.parent && offset != Vector3.zero)
        {
            transform.position = transform.parent.position + (transform.rotation * offset);
        }
    }
}
