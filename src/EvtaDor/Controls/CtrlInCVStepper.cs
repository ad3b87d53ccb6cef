using EvtaDor.Resources;

namespace EvtaDor.Controls;

public partial class CtrlInCVStepper : StackLayout
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(int), typeof(CtrlInCVStepper), 1, BindingMode.TwoWay);
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(CtrlInCVStepper), string.Empty);
    public static readonly BindableProperty MinProperty = BindableProperty.Create(nameof(Min), typeof(double), typeof(CtrlInCVStepper), -3d);
    public static readonly BindableProperty MaxProperty = BindableProperty.Create(nameof(Max), typeof(double), typeof(CtrlInCVStepper), 3d);
    public static readonly BindableProperty StepProperty = BindableProperty.Create(nameof(Step), typeof(double), typeof(CtrlInCVStepper), 1d);
    public event Action? OnClick;
    /// <summary>
    /// Raised when a click changed the value.
    /// </summary>
    public event EventHandler? ValueChanged;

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

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public double Min
    {
        get => (double)GetValue(MinProperty);
        set => SetValue(MinProperty, value);
    }

    public double Max
    {
        get => (double)GetValue(MaxProperty);
        set => SetValue(MaxProperty, value);
    }

    public double Step
    {
        get => (double)GetValue(StepProperty);
        set => SetValue(StepProperty, value);
    }

    /// <summary>
    /// The value moves by Step and stays within Min..Max (defaults -3..+3, step 1) and skips zero
    /// once it is non-zero. From 1 a minus click gives 0, from 0 a minus click gives -1, and at a
    /// limit a further outward click only marks the label orange. OnClick fires even when nothing
    /// changed.
    /// </summary>
    private void DoValueChange(int change)
    {
        int min = (int)Min, max = (int)Max, step = (int)Step, valueOld = Value;
        lValue.BackgroundColor = Colors.White;
        if (Value == 0 && change > 0)
        {
            Value = +1;
        }
        else if (Value == 0 && change < 0)
        {
            Value = -1;
        }
        else if (Value <= -1 && Value >= min || Value >= +1 && Value <= max)
        {
            // A step that lands in -1..+1 is applied as is, so 1 minus 1 gives 0.
            if ((Value + change) >= -1 && (Value + change) <= +1)
                Value += change;
            else if (change > 0 && Value < max)
                Value = Math.Min(max, Value + step);
            else if (change < 0 && Value > min)
                Value = Math.Max(min, Value - step);
            else
                lValue.BackgroundColor = Colors.Orange;
        }
        OnClick?.Invoke();
        if (Value != valueOld) ValueChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateColors()
    {
    }
}
