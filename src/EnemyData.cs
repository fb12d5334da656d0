/*
 * Describes one enemy type (icon, id, display name, prefab and description), laid out in the Odin
 * inspector as a two-column split with the general settings in a box on the left.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class EnemyData : MonoBehaviour
{
	protected const string LEFT_VERTICAL_GROUP = "Split/Left";
	/// <summary>
	/// The nested group path is built from the left group, so renaming LEFT_VERTICAL_GROUP moves
	/// this whole box with it.
	/// </summary>
	protected const string GENERAL_SETTINGS_VERTICAL_GROUP = LEFT_VERTICAL_GROUP + "/General Settings/Split/Right";

    [VerticalGroup(LEFT_VERTICAL_GROUP), HideLabel, PreviewField(55), HorizontalGroup(LEFT_VERTICAL_GROUP + "/General Settings/Split", 55, LabelWidth = 67)]
    public Sprite icon;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), BoxGroup(LEFT_VERTICAL_GROUP + "/General Settings")]
    public string id;
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string displayName;
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), AssetsOnly]
    public GameObject prefab;

    [HorizontalGroup("Split", 0.5f, LabelWidth = 130, MarginLeft = 5), VerticalGroup("Split/Right"), BoxGroup("Split/Right/Description"), HideLabel]
    [TextArea(2, 5)]
    public string description;

    /// <summary>
    /// Runs on each inspector draw and renames the GameObject to displayName.
    /// </summary>
    [OnInspectorGUI]
    protected void OnInspectorGUI()
    {
        gameObject.name = displayName;
    }
}
