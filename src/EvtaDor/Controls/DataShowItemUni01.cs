/*
 * Value is what a selection yields, and Tag carries an extra object, such as the device CommunMain
 * puts there.
 */
namespace EvtaDor.Controls;

/// <summary>
/// One row of a selection list.
/// </summary>
public class DataShowItemUni01
{
    public enum EnItemType { Item, Info, Separator, All, Cancel }

    public string Name { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public string Note { get; set; } = string.Empty;
    /// <summary>
    /// Both flags are worked out on each read and are false for whitespace-only text such as "  ".
    /// </summary>
    public bool DescriptionValid => !string.IsNullOrWhiteSpace(Description);
    public bool NoteValid => !string.IsNullOrWhiteSpace(Note);
    public string ToolTip { get; set; } = string.Empty;
    public Color Background { get; set; } = Colors.White;
    public object? Value { get; set; }
    public object? Tag { get; set; }
    public EnItemType ItemType { get; set; } = EnItemType.Item;
}
