using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the UI objects that Unity kept in scene and prefab files: each object gets just the
/// components the scripts look up, named as the scripts find them.
/// </summary>
public static class UiFactory
{
    /// <summary>
    /// A root canvas (screen-space overlay) that the scene's views live under.
    /// </summary>
    public static GameObject Canvas(string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        go.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        return go;
    }

    /// <summary>
    /// A UI object under a parent; inactive objects keep their Awake until they are shown.
    /// </summary>
    public static GameObject Object(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (!active)
            go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Object(name, parent, active).AddComponent<T>();
    }

    public static TMP_Text Text(string name, Transform parent, string text = "")
    {
        var label = Add<TextMeshProUGUI>(name, parent);
        label.text = text;
        return label;
    }

    public static Image Image(string name, Transform parent)
    {
        return Add<Image>(name, parent);
    }

    /// <summary>
    /// A button with an Image, its click sound and a "Text" child holding its label. The sound
    /// comes before the Button, so a button that hides its own panel still plays it.
    /// </summary>
    public static Button Button(string name, Transform parent, string label = "")
    {
        var go = Object(name, parent);
        go.AddComponent<Image>();
        go.AddComponent<UIClickSound>();
        var button = go.AddComponent<Button>();
        Text("Text", go.transform, label);
        return button;
    }

    /// <summary>
    /// The label of a button or toggle made here (found also while the tree is inactive).
    /// </summary>
    public static TMP_Text Label(Component control)
    {
        return control.GetComponentInChildren<TMP_Text>(true);
    }

    public static Toggle Toggle(string name, Transform parent, string label = "")
    {
        var go = Object(name, parent);
        go.AddComponent<Image>();
        var toggle = go.AddComponent<Toggle>();
        Text("Text", go.transform, label);
        return toggle;
    }

    public static Slider Slider(string name, Transform parent)
    {
        return Add<Slider>(name, parent);
    }

    public static TMP_Dropdown Dropdown(string name, Transform parent)
    {
        return Add<TMP_Dropdown>(name, parent);
    }

    /// <summary>
    /// Stretches a rect over its whole parent.
    /// </summary>
    public static RectTransform Stretch(Component component)
    {
        var rect = (RectTransform)component.transform;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        return rect;
    }

    /// <summary>
    /// Sets serialized fields by name, as the inspector does (private [SerializeField] ones too).
    /// </summary>
    public static T Wire<T>(T target, params (string field, object value)[] values)
    {
        foreach (var (field, value) in values)
        {
            FieldInfo info = null;
            for (var type = target.GetType(); info == null && type != null; type = type.BaseType)
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
                throw new ArgumentException($"{target.GetType().Name} has no field {field}");
            info.SetValue(target, value);
        }
        return target;
    }
}
