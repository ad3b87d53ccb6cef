/*
 * Builds the control tree for one URL item in a list: a framed ViewCell with a header grid (enable
 * checkbox, name entry, delete button) above a second grid holding the URL entry. The controls get
 * their data from the row's binding context through the Enable, Name and Url bindings, not by
 * being filled in directly. Enable sets the checkbox and also switches the name, URL and delete
 * controls on or off, so unticking it locks the rest of the row. Delete clicks go to a handler on
 * root.
 */
namespace GamesCube;

public partial class PageSettings
{
    private sealed partial class UrlRowTemplate
    {
        /// <summary>
        /// Each call creates a new, unshared set of controls, so every row gets its own tree; only
        /// the returned ViewCell is handed back to the caller.
        /// </summary>
        internal object LoadDataTemplate()
        {
            CheckBox enableCheckBox = new CheckBox();
            Entry nameEntry = new Entry();
            Button deleteButton = new Button();
            Grid headerGrid = new Grid();
            Entry urlEntry = new Entry();
            Grid urlGrid = new Grid();
            StackLayout stack = new StackLayout();
            Frame frame = new Frame();
            ViewCell viewCell = new ViewCell();
            Microsoft.Maui.Controls.Internals.NameScope nameScope = new Microsoft.Maui.Controls.Internals.NameScope();
            // The name scope is attached to the cell, so each row gets its own scope for
            // named-element lookups.
            Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(viewCell, nameScope);
            frame.SetValue(Microsoft.Maui.Controls.Frame.BorderColorProperty, Colors.Black);
            frame.SetValue(View.MarginProperty, new Thickness(0d, 2d, 0d, 2d));
            frame.SetValue(Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 3f);
            frame.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);
            frame.SetValue(Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new Thickness(0d));
            frame.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            headerGrid.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(2d));
            // Star widths share out the width left after the 2-unit padding in the ratio 10:70:20;
            // with 200 units left, the columns get 20, 140 and 40.
            headerGrid.SetValue(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollection(new ColumnDefinition(new GridLength(10d, GridUnitType.Star)), new ColumnDefinition(new GridLength(70d, GridUnitType.Star)), new ColumnDefinition(new GridLength(20d, GridUnitType.Star))));
            enableCheckBox.SetValue(Grid.ColumnProperty, 0);
            // CheckBox.IsChecked binds two-way by default, so ticking the box writes back to the
            // item's Enable.
            enableCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("Enable"));
            enableCheckBox.SetValue(View.MarginProperty, new Thickness(0d));
            enableCheckBox.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            enableCheckBox.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            headerGrid.Children.Add(enableCheckBox);
            nameEntry.SetValue(Grid.ColumnProperty, 1);
            // Entry.Text also binds two-way by default, so typing updates the item's Name.
            nameEntry.SetBinding(Entry.TextProperty, new Binding("Name"));
            nameEntry.SetValue(View.MarginProperty, new Thickness(1d));
            nameEntry.SetValue(Entry.FontAttributesProperty, FontAttributes.Bold);
            nameEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            nameEntry.SetValue(Entry.HorizontalTextAlignmentProperty, TextAlignment.Center);
            nameEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("Enable"));
            headerGrid.Children.Add(nameEntry);
            deleteButton.SetValue(Grid.ColumnProperty, 2);
            deleteButton.SetValue(Button.TextProperty, "Smazat");
            deleteButton.SetValue(View.MarginProperty, new Thickness(5d));
            deleteButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("Enable"));
            // ClassId "Del" and the item passed as CommandParameter are both readable from the
            // sender inside the shared click handler.
            deleteButton.SetValue(Element.ClassIdProperty, "Del");
            // A binding to "." targets the whole item. The CommandParameter therefore
            // carries this row's item into the shared click handler, which has no other way to
            // know which entry to act on.
            deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // Every row attaches the same handler on root, so the sender is the only way to tell
            // the rows apart.
            deleteButton.Clicked += root.WebAdrActionOnClicked;
            headerGrid.Children.Add(deleteButton);
            stack.Children.Add(headerGrid);
            // This grid defines no columns, so the URL entry fills its single cell across the row.
            urlGrid.SetValue(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(2d));
            urlEntry.SetBinding(Entry.TextProperty, new Binding("Url"));
            urlEntry.SetValue(View.MarginProperty, new Thickness(1d));
            urlEntry.SetValue(Entry.FontAttributesProperty, FontAttributes.Bold);
            urlEntry.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
            urlEntry.SetValue(Entry.HorizontalTextAlignmentProperty, TextAlignment.Center);
            urlEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("Enable"));
            urlGrid.Children.Add(urlEntry);
            stack.Children.Add(urlGrid);
            frame.SetValue(ContentView.ContentProperty, stack);
            // The cell's View is set only after the whole frame, stack and grid tree has been
            // built.
            viewCell.View = frame;
            return viewCell;
        }
    }
}
