// Stand-in for The49.Maui.BottomSheet (not served here): only the members RestaurantMAUI calls.
namespace The49.Maui.BottomSheet;

/// <summary>A sheet of content shown over a window; the window's host shows it and can close it.</summary>
public class BottomSheet : ContentView
{
    static readonly Dictionary<Window, BottomSheet> shown = new();

    /// <summary>The sheet shown over the window now, or null.</summary>
    public static BottomSheet ShownOver(Window window) => window != null && shown.TryGetValue(window, out var sheet) ? sheet : null;

    /// <summary>Raised when a sheet is shown or dismissed.</summary>
    public static event EventHandler Changed;

    Window window;

    public Task ShowAsync(Window window, bool animated = true)
    {
        this.window = window;
        shown[window] = this;
        Changed?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }

    public Task DismissAsync(bool animated = true)
    {
        if (window != null && ShownOver(window) == this)
            shown.Remove(window);
        Changed?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}
