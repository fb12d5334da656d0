// Stand-in for Odin Inspector's Sirenix.OdinInspector: inspector attributes that do nothing, and the serialized base classes.
using System;

namespace Sirenix.OdinInspector
{
    public enum ObjectFieldAlignment { Left }

    public struct ValueDropdownItem
    {
        public string Text;
        public object Value;
        public ValueDropdownItem(string text, object value) { Text = text; Value = value; }
    }

    /// <summary>
    /// Unlike Odin's, these base classes add no serialization of their own, so members only Odin
    /// can serialize, such as dictionaries, are not saved with the object.
    /// </summary>
    public abstract class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }

    public abstract class SerializedScriptableObject : UnityEngine.ScriptableObject { }

    public class BoxGroupAttribute : Attribute { public BoxGroupAttribute(string group = null) { } }

    public class VerticalGroupAttribute : Attribute { public VerticalGroupAttribute(string groupId) { } }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public float LabelWidth, MarginLeft, Width;
        public HorizontalGroupAttribute(string group, float width) { }
        public HorizontalGroupAttribute(float width) { }
    }

    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab) { }
        public TabGroupAttribute(string group, string tab) { }
    }

    public class PreviewFieldAttribute : Attribute
    {
        public PreviewFieldAttribute(float height) { }
        public PreviewFieldAttribute(float height, ObjectFieldAlignment alignment) { }
    }

    public class HideLabelAttribute : Attribute { }

    public class ShowInInspectorAttribute : Attribute { }

    public class AssetsOnlyAttribute : Attribute { }

    public class ReadOnlyAttribute : Attribute { }

    public class EnumToggleButtonsAttribute : Attribute { }

    public class OnInspectorGUIAttribute : Attribute { }

    public class PropertyOrderAttribute : Attribute { public PropertyOrderAttribute(float order) { } }

    public class LabelTextAttribute : Attribute { public LabelTextAttribute(string text) { } }

    public class LabelWidthAttribute : Attribute { public LabelWidthAttribute(float width) { } }

    public class MinValueAttribute : Attribute { public MinValueAttribute(double minValue) { } }

    public class OnValueChangedAttribute : Attribute { public OnValueChangedAttribute(string action) { } }

    /// <summary>
    /// Odin's ShowIf and HideIf take animate as an optional argument; here it must be given.
    /// </summary>
    public class ShowIfAttribute : Attribute { public ShowIfAttribute(string condition, bool animate) { } }

    public class HideIfAttribute : Attribute { public HideIfAttribute(string condition, bool animate) { } }

    public class SuffixLabelAttribute : Attribute
    {
        public bool Overlay;
        public SuffixLabelAttribute(string label, bool overlay = false) { }
    }

    public class ValueDropdownAttribute : Attribute
    {
        public bool AppendNextDrawer, IsUniqueList, DrawDropdownForListElements, ExcludeExistingValuesInList;
        public string DropdownTitle;
        public ValueDropdownAttribute(string valuesGetter) { }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool ShowIndexLabels, Expanded, DraggableItems;
        public string OnBeginListElementGUI, OnEndListElementGUI;
    }

    public class TableListAttribute : Attribute
    {
        public bool AlwaysExpanded, ShowIndexLabels, ShowPaging;
    }
}
