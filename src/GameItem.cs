/*
 * Base component for every item definition, holding inspector-set id, display data and prefab.
 * Amount is stored in PlayerPrefs under "Amount_" plus id and cached after the first read.
 * Subclasses place their own fields in the Odin layout through the protected group path constants,
 * which must match the nested Split groups exactly.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

public class GameItem : MonoBehaviour
{
    [HorizontalGroup("Split", .5f, LabelWidth = 130), VerticalGroup(LEFT_VERTICAL_GROUP),
     HorizontalGroup("Split/Left/General Settings/Split", 70, LabelWidth = 67), PreviewField(70), HideLabel]
    public Sprite icon;

    /// <summary>
    /// -1 means not yet read, so the first Amount get loads from PlayerPrefs, falling back to
    /// defaultAmount.
    /// </summary>
    [NonSerialized] protected int amount = -1;

    [VerticalGroup(LEFT_VERTICAL_GROUP),
     ShowInInspector,
     PropertyOrder(int.MaxValue),
     LabelText("物品数量"), LabelWidth(55)]
    public virtual int Amount
    {
        get
        {
            if (amount == -1)
            {
                amount = PlayerPrefs.GetInt("Amount_" + id, defaultAmount);
            }

            return amount;
        }
        set
        {
            if (amount == value)
                return;
            // Negative totals clamp to 0: with 3 owned, Amount -= 5 gives -2, which stores 0.
            amount = value < 0 ? 0 : value;
            PlayerPrefs.SetInt("Amount_" + id, amount);
        }
    }

    [BoxGroup("Split/Left/General Settings"), LabelText("物品类型"), VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]public ItemType itemType;

    [BoxGroup("Split/Left/General Settings"), VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)] public string id;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), LabelText("展示名称")]
    public string displayName;

    [AssetsOnly, VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), LabelText("预制体")]
    public GameObject prefab;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), LabelText("初始数量")]
    public int defaultAmount;

    [BoxGroup("Split/Right/Description"), HideLabel, TextArea(3, 3), VerticalGroup(RIGHT_VERTICAL_GROUP)]
    public string description;

    #region Inspector Setting

    protected const string LEFT_VERTICAL_GROUP = "Split/Left";
    protected const string RIGHT_VERTICAL_GROUP = "Split/Right";
    protected const string GENERAL_SETTINGS_VERTICAL_GROUP = "Split/Left/General Settings/Split/Right";

    [OnInspectorGUI]
    protected void OnInspectorGUI()
    {
        // Keeps the GameObject's hierarchy name equal to displayName whenever the inspector is
        // drawn.
        gameObject.name = displayName;
    }

    #endregion
}
