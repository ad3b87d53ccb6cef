/*
 * Chooses the row template for CntViewListUni01 from the item's ItemType; all three templates must
 * be set before the list asks for one.
 */
namespace EvtaDor.Controls;

/// <summary>
/// Picks the row template of CntViewListUni01 by the item's type.
/// </summary>
public class DatTmpSelCntViewListUni01 : DataTemplateSelector
{
    public DataTemplate ItemSeparatorTemplate { get; set; } = null!;
    public DataTemplate ItemInfoTemplate { get; set; } = null!;
    public DataTemplate ItemDataTemplate { get; set; } = null!;

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        // Item, All and Cancel use ItemDataTemplate; an item that is not a DataShowItemUni01
        // throws InvalidCastException.
        return ((DataShowItemUni01)item).ItemType switch
        {
            DataShowItemUni01.EnItemType.Separator => ItemSeparatorTemplate,
            DataShowItemUni01.EnItemType.Info => ItemInfoTemplate,
            _ => ItemDataTemplate,
        };
    }
}
