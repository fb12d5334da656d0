/*
 * A GameItem tagged with a ConsumableItemType among its general settings.
 */
using Sirenix.OdinInspector;

public class ConsumableItem : GameItem
{
    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)] public ConsumableItemType type;
}
