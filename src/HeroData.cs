/*
 * Lays out a hero entry in the Odin inspector: a left column with the icon preview beside id,
 * display name and prefab, and a right column holding the description.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class HeroData : MonoBehaviour
{
    protected const string LEFT_VERTICAL_GROUP = "Split/Left";
    protected const string GENERAL_SETTINGS_VERTICAL_GROUP = "Split/Left/General Settings/Split/Right";

    [HideLabel, PreviewField(55f)]
    [VerticalGroup(LEFT_VERTICAL_GROUP)]
    [HorizontalGroup("Split/Left/General Settings/Split", 55f, LabelWidth = 67)]
    public Sprite icon;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), BoxGroup("Split/Left/General Settings")]
    public string id;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string displayName;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), AssetsOnly]
    public GameObject prefab;

    #region Description
    [HorizontalGroup("Split", 0.5f, MarginLeft = 5, LabelWidth = 130)]
    [VerticalGroup("Split/Right")]
    [BoxGroup("Split/Right/Description")]
    [HideLabel, TextArea(2, 5)]
    public string description;
    #endregion


    [OnInspectorGUI]
    void OnInspectorGUI()
    {
        // Runs on each inspector draw, so the GameObject's name always follows displayName.
        gameObject.name = displayName;
    }

}
