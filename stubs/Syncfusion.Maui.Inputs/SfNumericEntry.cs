// Stand-in for Syncfusion.Maui.Inputs (not served here): only the members RestaurantMAUI calls.
namespace Syncfusion.Maui.Inputs;

/// <summary>A numeric input: Value, and ValueChanged whenever it changes.</summary>
public class SfNumericEntry : View
{
    public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double?), typeof(SfNumericEntry), null,
        propertyChanged: (b, o, n) => ((SfNumericEntry)b).ValueChanged?.Invoke(b, new NumericEntryValueChangedEventArgs((double?)o, (double?)n)));

    public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
    public event EventHandler<NumericEntryValueChangedEventArgs> ValueChanged;
}

public class NumericEntryValueChangedEventArgs : EventArgs
{
    public NumericEntryValueChangedEventArgs(double? oldValue, double? newValue) { OldValue = oldValue; NewValue = newValue; }
    public double? OldValue { get; }
    public double? NewValue { get; }
}
