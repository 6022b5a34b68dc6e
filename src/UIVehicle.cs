using UnityEngine;

// A car driving across the lucky wheel, along its heading (rotation about z: 0 drives up, 180 down)
public class UIVehicle : MonoBehaviour
{
    [System.NonSerialized] public VehicleSkin skin;
    [System.NonSerialized] public float rotation;
    [System.NonSerialized] public float speed;

    bool parked;

    public void GenerateSkin(VehicleSkin vehicleSkin)
    {
        skin = vehicleSkin;
        GameObject model = Instantiate(skin.model, transform);
        // the model's nose (+z) points up the screen, its roof towards the camera, one unit = carSize pixels
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
        model.transform.localScale = Vector3.one * The.luckyWheel.carSize;
        GameLogic.SetLayerRecursively(model, gameObject.layer);
    }

    public void Park()
    {
        parked = true;
    }

    void Update()
    {
        if (parked)
            return;

        Vector3 heading = Quaternion.Euler(0f, 0f, rotation) * Vector3.up;
        transform.localPosition += heading * speed * The.luckyWheel.carSpeedMult * Time.unscaledDeltaTime;

        // gone once the whole car is past the edge of the holder it drives towards
        float edge = ((RectTransform)transform.parent).sizeDelta.y * 0.5f + skin.vehicleLength * The.luckyWheel.carSize * 0.5f;
        if (transform.localPosition.y * heading.y > edge)
        {
            The.luckyWheel.cars.Remove(this);
            Destroy(gameObject);
        }
    }
}
