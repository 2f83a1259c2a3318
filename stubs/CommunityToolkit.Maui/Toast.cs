// Stand-in for CommunityToolkit.Maui (not served here): only the members RestaurantMAUI calls.
namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration { Short, Long }
    public enum StatusBarStyle { Default, LightContent, DarkContent }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    /// <summary>A short message shown to the user; Show hands it to whatever shows toasts (the device).</summary>
    public class Toast
    {
        /// <summary>Raised with each toast as it shows; the device host prints it.</summary>
        public static event Action<Toast> Shown;

        public string Text { get; private init; }
        public ToastDuration Duration { get; private init; }
        public double TextSize { get; private init; }

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast { Text = message, Duration = duration, TextSize = textSize };

        public Task Show(CancellationToken token = default)
        {
            Shown?.Invoke(this);
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Behaviors
{
    using CommunityToolkit.Maui.Core;

    /// <summary>Colours the device's status bar; there is no status bar here, so it only keeps the values.</summary>
    public class StatusBarBehavior : Behavior<Page>
    {
        public Color StatusBarColor { get; set; }
        public StatusBarStyle StatusBarStyle { get; set; }
    }
}
