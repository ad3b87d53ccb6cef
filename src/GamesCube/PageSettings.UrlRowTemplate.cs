namespace GamesCube;

public partial class PageSettings
{
    private sealed partial class UrlRowTemplate
    {
        /// <summary>
        /// Builds a fresh ViewCell with its own controls on every call, so no control is shared
        /// between rows. All bindings are relative, so they resolve against the cell's
        /// BindingContext, the list item for that row.
        /// </summary>
        internal object LoadDataTemplate()
        {
            Microsoft.Maui.Controls.CheckBox enableCheckBox = new global::Microsoft.Maui.Controls.CheckBox();
            Microsoft.Maui.Controls.Entry nameEntry = new global::Microsoft.Maui.Controls.Entry();
            Microsoft.Maui.Controls.Button deleteButton = new global::Microsoft.Maui.Controls.Button();
            Microsoft.Maui.Controls.Grid headerGrid = new global::Microsoft.Maui.Controls.Grid();
            Microsoft.Maui.Controls.Entry urlEntry = new global::Microsoft.Maui.Controls.Entry();
            Microsoft.Maui.Controls.Grid urlGrid = new global::Microsoft.Maui.Controls.Grid();
            Microsoft.Maui.Controls.StackLayout stack = new global::Microsoft.Maui.Controls.StackLayout();
            Microsoft.Maui.Controls.Frame frame = new global::Microsoft.Maui.Controls.Frame();
            Microsoft.Maui.Controls.ViewCell viewCell = new global::Microsoft.Maui.Controls.ViewCell();
            global::Microsoft.Maui.Controls.Internals.NameScope nameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            // Each cell gets its own name scope, so names registered inside one row cannot collide
            // with the same names in other rows.
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(viewCell, nameScope);
            frame.SetValue(global::Microsoft.Maui.Controls.Frame.BorderColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
            // A top and bottom margin of 2 leaves a 4-unit gap between neighbouring rows.
            frame.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d, 2d, 0d, 2d));
            frame.SetValue(global::Microsoft.Maui.Controls.Frame.CornerRadiusProperty, 3f);
            frame.SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
            // Zero frame padding makes the grids' own 2-unit padding the only inset inside the
            // border.
            frame.SetValue(global::Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0d));
            frame.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            headerGrid.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(2d));
            // Star widths split the row 10:70:20. With 300 units of width minus 2 of padding on
            // each side, 296 remain, giving 29.6 for the checkbox, 207.2 for the name and 59.2 for
            // the button.
            headerGrid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection(new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(10d, global::Microsoft.Maui.GridUnitType.Star)), new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(70d, global::Microsoft.Maui.GridUnitType.Star)), new global::Microsoft.Maui.Controls.ColumnDefinition(new global::Microsoft.Maui.GridLength(20d, global::Microsoft.Maui.GridUnitType.Star))));
            enableCheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            var enableCheckBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            enableCheckBindingExtension.Path = "Enable";
            var enableCheckBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)enableCheckBindingExtension).ProvideValue(null);
            // IsChecked binds two-way by default, so ticking the box writes Enable back to the
            // item, which in turn toggles the other three controls.
            enableCheckBox.SetBinding(global::Microsoft.Maui.Controls.CheckBox.IsCheckedProperty, enableCheckBinding);
            enableCheckBox.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d));
            enableCheckBox.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            enableCheckBox.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            headerGrid.Children.Add(enableCheckBox);
            nameEntry.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            var nameBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            nameBindingExtension.Path = "Name";
            var nameBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)nameBindingExtension).ProvideValue(null);
            // Entry.Text binds two-way by default, so edits are written straight into the item's
            // Name.
            nameEntry.SetBinding(global::Microsoft.Maui.Controls.Entry.TextProperty, nameBinding);
            nameEntry.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(1d));
            nameEntry.SetValue(global::Microsoft.Maui.Controls.Entry.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            nameEntry.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            nameEntry.SetValue(global::Microsoft.Maui.Controls.Entry.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            var nameEnableBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            nameEnableBindingExtension.Path = "Enable";
            var nameEnableBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)nameEnableBindingExtension).ProvideValue(null);
            // The name, address and delete controls all bind IsEnabled to Enable. Unticking the
            // checkbox locks the row against editing and deletion. The checkbox itself stays
            // enabled so the entry can be switched back on.
            nameEntry.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, nameEnableBinding);
            headerGrid.Children.Add(nameEntry);
            deleteButton.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            deleteButton.SetValue(global::Microsoft.Maui.Controls.Button.TextProperty, "Smazat");
            deleteButton.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(5d));
            var deleteEnableBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            deleteEnableBindingExtension.Path = "Enable";
            var deleteEnableBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)deleteEnableBindingExtension).ProvideValue(null);
            deleteButton.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, deleteEnableBinding);
            // The id travels with the sender into the shared click handler.
            deleteButton.SetValue(global::Microsoft.Maui.Controls.Element.ClassIdProperty, "Del");
            // A binding with no path targets the whole item. The CommandParameter therefore
            // carries this row's item into the shared click handler, which has no other way to
            // know which entry to act on.
            var itemBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            var itemBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)itemBindingExtension).ProvideValue(null);
            deleteButton.SetBinding(global::Microsoft.Maui.Controls.Button.CommandParameterProperty, itemBinding);
            // Every row subscribes the same page-level handler, so that handler must rely on the
            // sender or its CommandParameter rather than on any per-row state.
            deleteButton.Clicked += root.WebAdrActionOnClicked;
            headerGrid.Children.Add(deleteButton);
            stack.Children.Add(headerGrid);
            urlGrid.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(2d));
            var urlBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            urlBindingExtension.Path = "Url";
            var urlBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)urlBindingExtension).ProvideValue(null);
            urlEntry.SetBinding(global::Microsoft.Maui.Controls.Entry.TextProperty, urlBinding);
            urlEntry.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(1d));
            urlEntry.SetValue(global::Microsoft.Maui.Controls.Entry.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            urlEntry.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            urlEntry.SetValue(global::Microsoft.Maui.Controls.Entry.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
            var urlEnableBindingExtension = new Microsoft.Maui.Controls.Xaml.BindingExtension();
            urlEnableBindingExtension.Path = "Enable";
            var urlEnableBinding = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::Microsoft.Maui.Controls.BindingBase>)urlEnableBindingExtension).ProvideValue(null);
            urlEntry.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, urlEnableBinding);
            urlGrid.Children.Add(urlEntry);
            stack.Children.Add(urlGrid);
            // The frame's content is set only once the stack holds both grids.
            frame.SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, stack);
            viewCell.View = frame;
            return viewCell;
        }
    }
}
