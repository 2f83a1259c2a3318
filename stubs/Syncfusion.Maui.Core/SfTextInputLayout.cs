// Stand-in for Syncfusion.Maui.Core (not served here): only the members RestaurantMAUI calls.
namespace Syncfusion.Maui.Core;

/// <summary>Holds its input view as Content, with a hint and an error text shown under it.</summary>
public class SfTextInputLayout : ContentView
{
    public static readonly BindableProperty HintProperty = BindableProperty.Create(nameof(Hint), typeof(string), typeof(SfTextInputLayout));
    public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(nameof(HasError), typeof(bool), typeof(SfTextInputLayout), false);
    public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(nameof(ErrorText), typeof(string), typeof(SfTextInputLayout));

    public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
    public LabelStyle HintLabelStyle { get; set; }
    public bool HasError { get => (bool)GetValue(HasErrorProperty); set => SetValue(HasErrorProperty, value); }
    public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }
}

/// <summary>Text style of the hint; bindable, as the XAML gives it theme bindings.</summary>
public class LabelStyle : Element
{
    public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(LabelStyle));
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(LabelStyle), 14d);

    public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
    public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
}
