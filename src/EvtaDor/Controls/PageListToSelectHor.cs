/*
 * A grid with an 80:20 column split: the list is in the left column, the button stack on the
 * right, and the busy indicator under the list in the bottom auto row.
 */
namespace EvtaDor.Controls;

/// <summary>
/// Page with a list and the buttons Action, Stop and Back, each handed to OnPageControlAction.
/// </summary>
public class PageListToSelectHor : ContentPage
{
    public CntViewListUni01 CntViewList { get; } = new();
    public Action<string>? OnPageControlAction { get; set; }

    private readonly ActivityIndicator busy = new() { HeightRequest = 30 };

    public bool Busy
    {
        get => busy.IsRunning;
        // Running and visibility are always switched together.
        set => busy.IsRunning = busy.IsVisible = value;
    }

    public PageListToSelectHor()
    {
        var grid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(80d, GridUnitType.Star)), new ColumnDefinition(new GridLength(20d, GridUnitType.Star))),
        };
        grid.Children.Add(CntViewList);
        var buttons = new StackLayout { Orientation = StackOrientation.Vertical };
        // Handlers get the id (Action, Stop, Back), never the shown Czech text; the id is also the
        // button's ClassId.
        foreach (var (id, text) in new[] { ("Action", "Hledat"), ("Stop", "Stop"), ("Back", "Zpět") })
        {
            var button = new Button { Text = text, ClassId = id, Margin = new Thickness(5d) };
            button.Clicked += (s, e) => OnPageControlAction?.Invoke(id);
            buttons.Children.Add(button);
        }
        Grid.SetColumn(buttons, 1);
        grid.Children.Add(buttons);
        // The page starts with the indicator stopped and hidden.
        Busy = false;
        Grid.SetRow(busy, 1);
        grid.Children.Add(busy);
        Content = grid;
    }
}
