using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for what the editor's scenes and prefabs would hold. Roots are made inactive, so
/// nothing wakes before its fields are set; Wake activates a root as a scene load would.
/// </summary>
public static class Kit
{
    public static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject Wake(GameObject root)
    {
        root.SetActive(true);
        return root;
    }

    public static GameObject Node(string name, GameObject parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    public static Button Button(string name, GameObject parent, string text = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (text != null)
            Label("Text", button.gameObject, text);
        return button;
    }

    public static BoxCollider Box(GameObject go, Vector3 size)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }
}
