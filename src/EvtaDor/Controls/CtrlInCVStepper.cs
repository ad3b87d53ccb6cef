using EvtaDor.Resources;

namespace EvtaDor.Controls;

public partial class CtrlInCVStepper : StackLayout
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(int), typeof(CtrlInCVStepper), 1, BindingMode.TwoWay);
    public event Action? OnClick;

    public CtrlInCVStepper()
    {
        InitializeComponent();
        UpdateColors();
    }

    private void Button_Clicked(object? sender, EventArgs e)
    {
        DoValueChange(sender == btnPlus ? +1 : -1);
    }

    public int Value
    {
        get => (int)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// The value stays within -3..+3 and skips zero once it is non-zero. From 1 a minus click gives
    /// 0, from 0 a minus click gives -1, and at ±3 a further outward click only marks the label
    /// orange. OnClick fires even when nothing changed.
    /// </summary>
    private void DoValueChange(int change)
    {
        lValue.BackgroundColor = Colors.White;
        if (Value == 0 && change > 0)
        {
            Value = +1;
        }
        else if (Value == 0 && change < 0)
        {
            Value = -1;
        }
        else if (Value <= -1 && Value >= -3 || Value >= +1 && Value <= +3)
        {
            // A step that lands in -1..+1 is applied as is, so 1 minus 1 gives 0.
            if ((Value + change) >= -1 && (Value + change) <= +1)
                Value += change;
            else if (change > 0 && Value < 3)
                ++Value;
            else if (change < 0 && Value > -3)
                --Value;
            else
                lValue.BackgroundColor = Colors.Orange;
        }
        OnClick?.Invoke();
    }

    private void UpdateColors()
    {
    }
}
