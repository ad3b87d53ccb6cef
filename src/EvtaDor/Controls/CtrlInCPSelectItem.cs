namespace EvtaDor.Controls;

/// <summary>
/// Modal page offering dataInOut in a list: a tapped item, or the cancel button's item of type
/// Cancel, goes to dataInOut.OnChanged and the page closes.
/// </summary>
public class CtrlInCPSelectItem : ContentPage
{
    public static DataInOutUni01 dataInOut = new();

    public CtrlInCPSelectItem()
    {
        var data = dataInOut;
        var onChanged = data.OnChanged;
        // The page closes before the handler runs, so what the handler shows comes after it.
        data.OnChanged = async (d) =>
        {
            d.OnChanged = null;
            await Navigation.PopModalAsync();
            onChanged?.Invoke(d);
        };
        var list = new CntViewListUni01 { dataInOut = data };
        list.Init();
        var bCancel = new Button { Text = "Zrušit", ClassId = "Cancel", Margin = new Thickness(5d) };
        bCancel.Clicked += (s, e) =>
        {
            var cancel = new DataShowItemUni01 { ItemType = DataShowItemUni01.EnItemType.Cancel };
            data.ItemSelected = data.ItemsToSelect is IEnumerable<DataShowItemUni01> ? cancel : cancel.Value;
            data.OnChanged?.Invoke(data);
        };
        var grid = new Grid { RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)) };
        Grid.SetRow(bCancel, 1);
        grid.Children.Add(list);
        grid.Children.Add(bCancel);
        Content = grid;
    }
}
