// Stand-in for the phone's platform layer (Android + MAUI's handlers), which this machine lacks:
// a UI thread, a dispatcher over it, handlers without platform views, dialogs answered by the user, a vibrator.
using System.Collections.Concurrent;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Extensions.DependencyInjection;

namespace DeviceHost;

/// <summary>The UI thread: runs posted work one at a time, and the continuations of the app's awaits.</summary>
public sealed class UiThread : SynchronizationContext
{
    readonly BlockingCollection<(SendOrPostCallback, object)> queue = new();
    readonly Thread thread;
    public DateTime LastWork { get; private set; } = DateTime.UtcNow;
    public bool Busy { get; private set; }

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        thread.Start();
    }

    public bool IsCurrent => Thread.CurrentThread == thread;

    /// <summary>Switched off: there is no UI thread any more.</summary>
    public bool Stopped => queue.IsAddingCompleted;

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var (work, state) in queue.GetConsumingEnumerable())
        {
            if (Stopped) break;
            Busy = true;
            try { work(state); }
            catch (Exception e) { Console.Error.WriteLine("app error: " + e); }
            Busy = false;
            LastWork = DateTime.UtcNow;
        }
    }

    public override void Post(SendOrPostCallback d, object state)
    {
        LastWork = DateTime.UtcNow;
        try { queue.Add((d, state)); }
        catch (InvalidOperationException) { } // switched off
    }

    /// <summary>Switches the phone off: nothing more runs here.</summary>
    public void Stop() => queue.CompleteAdding();

    int operations;
    /// <summary>The app's async void methods still running here (each says when it starts and ends).</summary>
    public int Operations => operations;
    public override void OperationStarted() => Interlocked.Increment(ref operations);
    public override void OperationCompleted() { Interlocked.Decrement(ref operations); LastWork = DateTime.UtcNow; }

    public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

    /// <summary>Runs the work on the UI thread and waits for it; its exception is rethrown here.</summary>
    public T Run<T>(Func<T> work)
    {
        if (IsCurrent) return work();
        var done = new TaskCompletionSource<T>();
        Post(_ => { try { done.SetResult(work()); } catch (Exception e) { done.SetException(e); } }, null);
        return done.Task.GetAwaiter().GetResult();
    }

    public void Run(Action work) => Run(() => { work(); return 0; });

    /// <summary>
    /// Waits until the app is idle: no more than the given async methods running (its requests answered),
    /// nothing queued, and a short quiet; or until it waits for the user.
    /// </summary>
    public void Settle(int operationsLeft, Func<bool> waitsForUser, int quietMs = 100, int maxMs = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(maxMs);
        while (DateTime.UtcNow < end && !waitsForUser() &&
               (operations > operationsLeft || Busy || queue.Count > 0 || (DateTime.UtcNow - LastWork).TotalMilliseconds < quietMs))
            Thread.Sleep(20);
    }
}

/// <summary>The dispatcher MAUI asks for: work from other threads goes to the UI thread.</summary>
public sealed class UiDispatcher : IDispatcher, IDispatcherProvider
{
    readonly UiThread ui;
    public UiDispatcher(UiThread ui) => this.ui = ui;

    public bool IsDispatchRequired => !ui.IsCurrent && !ui.Stopped;
    public bool Dispatch(Action action) { if (ui.IsCurrent) action(); else ui.Post(_ => action(), null); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => ui.Post(_ => action(), null)); return true; }
    public IDispatcherTimer CreateTimer() => new UiTimer(ui);
    public IDispatcher GetForCurrentThread() => this;

    sealed class UiTimer : IDispatcherTimer
    {
        readonly UiThread ui;
        System.Threading.Timer timer;
        public UiTimer(UiThread ui) => this.ui = ui;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler Tick;
        public void Start() => timer = new System.Threading.Timer(_ => ui.Post(_ => { if (!IsRepeating) Stop(); Tick?.Invoke(this, EventArgs.Empty); }, null), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        public void Stop() { timer?.Dispose(); timer = null; }
    }
}

/// <summary>A handler with no platform view, for the window and each page: it completes navigation as the platform would.</summary>
public sealed class PhoneHandler : IViewHandler
{
    public PhoneHandler(IMauiContext context) => MauiContext = context;
    public IMauiContext MauiContext { get; private set; }
    public IElement VirtualView { get; private set; }
    IView IViewHandler.VirtualView => VirtualView as IView;
    public object PlatformView => null;
    public object ContainerView => null;
    public bool HasContainer { get; set; }
    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    // As a platform handler does on connecting, the window's content is shown at once.
    public void SetVirtualView(IElement view) { VirtualView = view; UpdateValue("Content"); }
    public void DisconnectHandler() { }
    public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
    public void PlatformArrange(Rect frame) { }

    public void UpdateValue(string property)
    {
        if (property == "Content" && VirtualView is Window window && window.Page is Page page && page.Handler == null)
            page.Handler = new PhoneHandler(MauiContext);
    }

    public void Invoke(string command, object args = null)
    {
        if (command == "RequestNavigation" && args is NavigationRequest request)
        {
            foreach (var page in request.NavigationStack.OfType<Page>().Where(p => p.Handler == null))
                page.Handler = new PhoneHandler(MauiContext);
            ((IStackNavigation)VirtualView).NavigationFinished(request.NavigationStack);
        }
    }
}

/// <summary>The services a page asks its window's context for: the app's, plus the two dialogs, which the user answers.</summary>
public sealed class PhoneServices : IKeyedServiceProvider
{
    readonly IServiceProvider app;
    readonly Func<Page, AlertArguments, Task<bool>> alert;
    readonly Func<Page, ActionSheetArguments, Task<string>> actionSheet;

    public PhoneServices(IServiceProvider app, Func<string, string[], Task<string>> ask)
    {
        this.app = app;
        alert = async (page, a) =>
        {
            var choices = a.Cancel == null ? new[] { a.Accept } : a.Accept == null ? new[] { a.Cancel } : new[] { a.Accept, a.Cancel };
            return await ask(a.Title + ": " + a.Message, choices) == a.Accept;
        };
        actionSheet = (page, a) => ask(a.Title, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray());
    }

    public object GetService(Type serviceType) => app.GetService(serviceType);
    public object GetKeyedService(Type serviceType, object serviceKey) => serviceKey switch
    {
        "Microsoft.Maui.Controls.DisplayAlert" => alert,
        "Microsoft.Maui.Controls.DisplayActionSheet" => actionSheet,
        _ => (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
    };
    public object GetRequiredKeyedService(Type serviceType, object serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException("No service " + serviceKey);
}

/// <summary>The phone's vibrator: this machine has none, so a vibration does nothing.</summary>
public sealed class NoVibration : IVibration
{
    public bool IsSupported => false;
    public void Vibrate() { }
    public void Vibrate(TimeSpan duration) { }
    public void Cancel() { }

    /// <summary>MAUI keeps the device's implementation in a private field; a phone fills it with its own.</summary>
    public static void Install() =>
        typeof(Vibration).GetField("defaultImplementation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, new NoVibration());
}
