/*
 * A caption in a star column and a switch in an auto column. The switch's IsToggled is bound two
 * ways to Value, so a toggle writes Value and setting Value moves the switch.
 */
namespace EvtaDor.Controls;

/// <summary>
/// A text with an on/off switch bound to Value.
/// </summary>
public class CtrlInCVSwitch : Grid
{
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CtrlInCVSwitch), string.Empty);
    /// <summary>
    /// TwoWay by default, so a binding on Value gets the user's toggle back without being asked; it
    /// starts false, showing off.
    /// </summary>
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(bool), typeof(CtrlInCVSwitch), false, BindingMode.TwoWay);

    public CtrlInCVSwitch()
    {
        ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto));
        var label = new Label { VerticalOptions = LayoutOptions.Center };
        label.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));
        var sw = new Switch { VerticalOptions = LayoutOptions.Center };
        sw.SetBinding(Switch.IsToggledProperty, new Binding(nameof(Value), BindingMode.TwoWay, source: this));
        Grid.SetColumn(sw, 1);
        Children.Add(label);
        Children.Add(sw);
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public bool Value
    {
        get => (bool)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }
}
