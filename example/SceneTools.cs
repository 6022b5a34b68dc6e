// Small helpers the scene builder uses to make objects, interface elements and blank placeholder art.
using UnityEngine;
using UnityEngine.UI;

static class SceneTools
{
    /// <summary>
    /// With a parent, SetParent(parent, false) keeps the new object's local position, rotation and
    /// scale rather than its world ones; with no parent the object stays at the scene root.
    /// </summary>
    public static GameObject Go(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null) where T : Component
    {
        return Go(name, parent).AddComponent<T>();
    }

    public static RectTransform Ui(string name, Transform parent)
    {
        // The object is created with a RectTransform from the start, which gives it the rect form
        // that interface elements need; the cast at the end relies on that.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return (RectTransform)go.transform;
    }

    public static T Ui<T>(string name, Transform parent) where T : Component
    {
        return Ui(name, parent).gameObject.AddComponent<T>();
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        var label = Ui<Text>(name, parent);
        label.text = text;
        // Plain labels are kept out of pointer hit tests, so they never take clicks meant for
        // elements under them.
        label.raycastTarget = false;
        return label;
    }

    public static Image Picture(string name, Transform parent)
    {
        var image = Ui<Image>(name, parent);
        image.raycastTarget = false;
        return image;
    }

    // A button wired, as in the editor, to a public method of a scene object.
    public static Button Press(string name, Transform parent, Object target, string method)
    {
        var image = Picture(name, parent);
        var button = image.gameObject.AddComponent<Button>();
        button.image = image;
        // The persistent listener is added only when a target is given; otherwise the button has
        // no click action.
        if (target) button.onClick.AddPersistentListener(target, method);
        return button;
    }

    public static LocalizedText Localized(string name, Transform parent, string key)
    {
        var localized = Label(name, parent).gameObject.AddComponent<LocalizedText>();
        localized.key = key;
        return localized;
    }

    public static Sprite Art(string name) { return new Sprite { name = name }; }

    public static AudioClip Sound(string name) { return new AudioClip { name = name }; }

    public static AudioGroup Sounds(string name)
    {
        var group = ScriptableObject.CreateInstance<AudioGroup>();
        group.name = name;
        // Each group holds exactly one blank clip named like the group, so GetClip on it returns
        // that clip every time.
        group.clips = new[] { Sound(name) };
        return group;
    }

    public static AnimationCurve Curve(params float[] values)
    {
        var keys = new Keyframe[values.Length];
        // Keys are spread evenly over time 0 to 1. For example, three values give keys at times 0,
        // 0.5 and 1.
        for (int i = 0; i < values.Length; i++) keys[i] = new Keyframe(i / (float)(values.Length - 1), values[i]);
        return new AnimationCurve(keys);
    }
}
