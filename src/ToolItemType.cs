/// <summary>
/// Names two tool item kinds, with Builder as 0 and Location as 1.
/// </summary>
public enum ToolItemType
{
    Builder,
    Location,
}
