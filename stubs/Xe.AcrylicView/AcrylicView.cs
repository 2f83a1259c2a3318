// Stand-in for Xe.AcrylicView (not served here): only the members RestaurantMAUI calls.
namespace Xe.AcrylicView;

public enum EffectStyle { Light, Dark, Custom }

/// <summary>A content view drawn with a tinted blur on the device; here it keeps the tint values.</summary>
public class AcrylicView : ContentView
{
    public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(AcrylicView), Colors.White);
    public static readonly BindableProperty TintOpacityProperty = BindableProperty.Create(nameof(TintOpacity), typeof(double), typeof(AcrylicView), 0d);
    public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(AcrylicView), default(CornerRadius));
    public static readonly BindableProperty EffectStyleProperty = BindableProperty.Create(nameof(EffectStyle), typeof(EffectStyle), typeof(AcrylicView), EffectStyle.Light);

    public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
    public double TintOpacity { get => (double)GetValue(TintOpacityProperty); set => SetValue(TintOpacityProperty, value); }
    public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    public EffectStyle EffectStyle { get => (EffectStyle)GetValue(EffectStyleProperty); set => SetValue(EffectStyleProperty, value); }
}
