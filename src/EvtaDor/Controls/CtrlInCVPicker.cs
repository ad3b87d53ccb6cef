/*
 * Shows a caption in the left column and, in the right column, either a picker or a value label,
 * both in the same cell with only one of them visible. Each change of Value, from code or the
 * user, runs ShowValue, which sets byCode so the picker's own SelectedIndexChanged is not taken
 * for a user choice. A picker choice writes Value, which re-enters ShowValue, and only then raises
 * ValueChanged, so handlers see the new value. ShowContentItem runs at the end of every ShowValue,
 * so the children of ContentItem follow the value.
 */
using System.Reflection;

namespace EvtaDor.Controls;

/// <summary>
/// A text with a value: an enum value is chosen in a picker of the enum's members (their
/// Description Name where given), any other value is shown as text that raises ValueChanged when
/// tapped. ValueChanged is raised for user changes only. ContentItem shows below; its children
/// whose ClassId lists names show only while the value's member name is among them.
/// </summary>
public class CtrlInCVPicker : StackLayout
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CtrlInCVPicker), string.Empty);
    /// <summary>
    /// TwoWay lets a picker choice written to Value flow back to a bound source.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(object), typeof(CtrlInCVPicker), null, BindingMode.TwoWay,
        propertyChanged: (b, o, n) => ((CtrlInCVPicker)b).ShowValue());
    /// <summary>
    /// Replacing ContentItem reapplies the ClassId filter at once.
    /// </summary>
    public static readonly BindableProperty ContentItemProperty = BindableProperty.Create(nameof(ContentItem), typeof(View), typeof(CtrlInCVPicker), null,
        propertyChanged: (b, o, n) => ((CtrlInCVPicker)b).ShowContentItem());

    public event EventHandler? ValueChanged;

    private readonly Picker picker = new() { HorizontalOptions = LayoutOptions.FillAndExpand };
    private readonly Label lValue = new() { FontAttributes = FontAttributes.Bold, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
    private readonly ContentView contentHost = new();
    /// <summary>
    /// Cached Enum.GetValues of the current enum type; picker.ItemsSource is built from it in the
    /// same order, so a picker index is also an index into members.
    /// </summary>
    private Array? members;
    /// <summary>
    /// True only while ShowValue sets the picker, so the SelectedIndexChanged this causes is not
    /// treated as a user change.
    /// </summary>
    private bool byCode;

    public CtrlInCVPicker()
    {
        Orientation = StackOrientation.Vertical;
        var row = new Grid { ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)) };
        var label = new Label { VerticalOptions = LayoutOptions.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        Grid.SetColumn(picker, 1);
        // The picker and lValue share column 1; ShowValue makes only one of them visible.
        Grid.SetColumn(lValue, 1);
        var tap = new TapGestureRecognizer();
        // Tapping the text raises ValueChanged while Value stays as it is.
        tap.Tapped += (s, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
        lValue.GestureRecognizers.Add(tap);
        picker.SelectedIndexChanged += PickerOnSelectedIndexChanged;
        row.Children.Add(label);
        row.Children.Add(picker);
        row.Children.Add(lValue);
        Children.Add(row);
        Children.Add(contentHost);
        // With Value still null, the picker starts hidden and lValue starts with empty text.
        ShowValue();
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public object? Value
    {
        get => GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public View? ContentItem
    {
        get => (View?)GetValue(ContentItemProperty);
        set => SetValue(ContentItemProperty, value);
    }

    private void ShowValue()
    {
        byCode = true;
        if (Value is Enum value)
        {
            // The items are rebuilt only when the enum type changes; a new value of the same type
            // just moves the selection.
            if (members == null || members.GetType().GetElementType() != value.GetType())
            {
                members = Enum.GetValues(value.GetType());
                picker.ItemsSource = members.Cast<Enum>().Select(MemberName).ToList();
            }
            // A number outside the enum's members, e.g. (EnX)99, is not found and gives -1, which
            // clears the selection.
            picker.SelectedIndex = Array.IndexOf(members, value);
        }
        else
        {
            lValue.Text = Value?.ToString() ?? string.Empty;
        }
        picker.IsVisible = Value is Enum;
        lValue.IsVisible = Value is not Enum;
        byCode = false;
        ShowContentItem();
    }

    private static string MemberName(Enum member)
    {
        // A combined flags value such as "A, B" names no field, so GetField gives null and the
        // plain ToString text is used.
        var description = member.GetType().GetField(member.ToString())?.GetCustomAttribute<Attributes.DescriptionAttribute>();
        return description != null && !string.IsNullOrEmpty(description.Name) ? description.Name : member.ToString();
    }

    private void PickerOnSelectedIndexChanged(object? sender, EventArgs e)
    {
        // A cleared selection (-1) and the changes ShowValue makes itself are ignored.
        if (byCode || members == null || picker.SelectedIndex < 0) return;
        // Setting Value re-enters ShowValue, which selects the same index again under byCode, so
        // no second event follows.
        Value = members.GetValue(picker.SelectedIndex);
        ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void ShowContentItem()
    {
        contentHost.Content = ContentItem;
        if (ContentItem is not Layout layout) return;
        // The value's text is matched against each ClassId, e.g. Value Fast shows a child with
        // ClassId "Fast Slow" and hides one with "Slow".
        string name = Value?.ToString() ?? string.Empty;
        foreach (var child in layout.Children.OfType<VisualElement>())
        {
            // Only direct children are checked; those with a blank ClassId keep their visibility.
            if (!string.IsNullOrWhiteSpace(child.ClassId))
                child.IsVisible = child.ClassId.Split(' ', StringSplitOptions.RemoveEmptyEntries).Contains(name);
        }
    }
}
