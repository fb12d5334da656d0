using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Utils
{
    /// <summary>
    /// Any element with equal chance; the list must not be empty.
    /// </summary>
    public static T GetRandom<T>(this List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go.GetComponentInParent<T>();
    }

    /// <summary>
    /// An icon of the sprite on the object's canvas, drawn above the rest and at the pointer; it
    /// catches no raycast, so the drop target under the pointer stays reachable. Null when the
    /// object is under no canvas.
    /// </summary>
    public static GameObject CreateDragIcon(GameObject go, Sprite sprite, PointerEventData eventData)
    {
        var canvas = FindInParents<Canvas>(go);
        if (canvas == null)
            return null;
        var icon = new GameObject("DraggingIcon");
        icon.transform.SetParent(canvas.transform, false);
        icon.transform.SetAsLastSibling();
        var image = icon.AddComponent<Image>();
        image.sprite = sprite;
        image.SetNativeSize();
        icon.AddComponent<CanvasGroup>().blocksRaycasts = false;
        MoveDragIcon(icon, eventData);
        return icon;
    }

    /// <summary>
    /// The icon stays where it is if the screen point does not project onto its plane.
    /// </summary>
    public static void MoveDragIcon(GameObject icon, PointerEventData eventData)
    {
        RectTransform rt = icon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
            rt.position = globalMousePos;
    }
}
