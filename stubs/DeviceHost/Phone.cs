// Stand-in for the phone: starts the app as MainApplication does, shows the current screen as text
// and acts on the user's typed commands as a finger would, through MAUI's own calls.
using System.Globalization;
using System.Reflection;
using System.Text;
using CommunityToolkit.Maui.Alerts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.DataSource.Extensions;
using Syncfusion.Maui.Inputs;
using Syncfusion.Maui.ListView;
using The49.Maui.BottomSheet;

namespace DeviceHost;

public sealed class Phone
{
    public const string Help = "commands: tap X [n] | type X TEXT | next X | toggle X | toolbar N | item N | swipe N | drag N M | scroll | back | close | show | quit\n" +
                               "  X is a view's name, text or handler; N and M are list item numbers; a dialog takes the next line as its answer";

    public UiThread Ui { get; } = new UiThread();
    public Window Window { get; private set; }
    public List<string> Toasts { get; } = new();
    public string Dialog { get; private set; }
    string[] dialogChoices;
    TaskCompletionSource<string> dialogAnswer;
    readonly StringBuilder events = new();

    /// <summary>Starts the app: dispatcher first, then MauiProgram.CreateMauiApp(), the Application and its window.</summary>
    public static Phone Start()
    {
        var phone = new Phone();
        NoVibration.Install();
        Toast.Shown += toast => phone.Say("toast: " + toast.Text, () => phone.Toasts.Add(toast.Text));
        phone.Ui.Run(() =>
        {
            DispatcherProvider.SetCurrent(new UiDispatcher(phone.Ui));
            var mauiApp = RestaurantMAUI.MauiProgram.CreateMauiApp();
            var context = new MauiContext(new PhoneServices(mauiApp.Services, phone.Ask));
            var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
            phone.Window = (Window)((IApplication)app).CreateWindow(null);
            phone.Window.Handler = new PhoneHandler(context);
        });
        // At rest only the app's refresh loop runs.
        phone.Ui.Settle(1, () => phone.Dialog != null);
        return phone;
    }

    void Say(string text, Action record = null) { lock (events) { record?.Invoke(); events.AppendLine(text); } }

    Task<string> Ask(string question, string[] choices)
    {
        Dialog = question;
        dialogChoices = choices;
        dialogAnswer = new TaskCompletionSource<string>();
        Say("dialog: " + question + " [" + string.Join(" / ", choices) + "]");
        return dialogAnswer.Task;
    }

    public Page Page => Ui.Run(() => Window.Page is NavigationPage nav ? nav.CurrentPage : Window.Page);
    public BottomSheet Sheet => Ui.Run(() => BottomSheet.ShownOver(Window));

    /// <summary>Acts on one command line (or answers the open dialog), waits for the app to settle, and returns what it showed.</summary>
    public string Do(string line)
    {
        line = line.Trim();
        var running = Ui.Operations;
        if (Dialog != null)
        {
            var answer = dialogChoices.FirstOrDefault(c => c.Equals(line, StringComparison.OrdinalIgnoreCase));
            if (answer == null) return "answer one of: " + string.Join(" / ", dialogChoices);
            var pending = dialogAnswer;
            Dialog = null;
            running--; // the method that waited for the answer ends with it
            Ui.Run(() => pending.SetResult(answer));
        }
        else
        {
            var error = Ui.Run(() => Act(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)));
            if (error != null) return error;
        }
        Ui.Settle(running, () => Dialog != null);
        lock (events)
        {
            var said = events.ToString();
            events.Clear();
            return said + (Dialog == null ? Screen() : "");
        }
    }

    string Act(string[] w)
    {
        if (w.Length == 0) return Help;
        var page = Page;
        var sheet = Sheet;
        int N(int i) => int.Parse(w[i]) - 1;
        switch (w[0])
        {
            case "show": return null;
            case "tap":
                var key = string.Join(' ', w.Skip(1));
                var nth = 1;
                if (w.Length > 2 && int.TryParse(key[(key.LastIndexOf(' ') + 1)..], out nth)) key = key[..key.LastIndexOf(' ')];
                else nth = 1;
                var button = Find<Button>(key, nth);
                if (button == null) return "no such button";
                if (!Enabled(button)) return "that button is disabled";
                // On a device, a tap goes through the platform button, which raises Pressed and
                // Released around Clicked. SendClicked raises only Clicked and the button's
                // command, so handlers of Pressed or Released never run here.
                button.SendClicked();
                return null;
            case "type" when w.Length > 1:
                var text = w.Length > 2 ? w[2] : "";
                var view = Find<View>(w[1], 1, v => v is Entry || v is SfNumericEntry);
                if (view == null) return "no such entry";
                Focus(view);
                // On a device, typing changes Text one keystroke at a time and raises TextChanged
                // for each one. Here the whole text is set in one assignment, so TextChanged is
                // raised once, with the final value.
                if (view is Entry entry) entry.Text = text;
                else ((SfNumericEntry)view).Value = text == "" ? null : double.Parse(text.Replace(',', '.'), CultureInfo.InvariantCulture);
                return null;
            case "next" when w.Length > 1:
                if (Find<Entry>(w[1], 1) is not Entry done) return "no such entry";
                done.SendCompleted();
                return null;
            case "toggle" when w.Length > 1:
                if (Find<Switch>(w[1], 1) is not Switch sw) return "no such switch";
                sw.IsToggled = !sw.IsToggled;
                return null;
            case "toolbar" when w.Length > 1:
                var item = page.ToolbarItems.ElementAtOrDefault(N(1));
                if (item == null) return "no such toolbar item";
                ((IMenuItemController)item).Activate();
                return null;
            case "item" or "swipe" or "scroll" or "drag":
                var list = Views<SfListView>(sheet).Concat(Views<SfListView>(page)).FirstOrDefault();
                if (list == null) return "no list here";
                if (w[0] == "scroll") { list.Scroll(); return null; }
                var count = list.DataSource.DisplayItems.Count;
                if (w.Length < 2 || N(1) < 0 || N(1) >= count || (w[0] == "drag" && (w.Length < 3 || N(2) < 0 || N(2) >= count))) return "no such item";
                if (w[0] == "item") list.TapItem(N(1));
                else if (w[0] == "swipe") list.SwipeItem(N(1));
                else list.DragItem(N(1), N(2));
                return null;
            case "back":
                if (sheet != null) sheet.DismissAsync(true);
                else page.Navigation.PopAsync();
                return null;
            case "close":
                if (sheet == null) return "no sheet is open";
                sheet.DismissAsync(true);
                return null;
            default: return Help;
        }
    }

    static bool Enabled(VisualElement view) => view.IsEnabled && (view.Parent is not VisualElement parent || Enabled(parent));

    /// <summary>A finger on a field focuses it and takes the focus from the one before.</summary>
    void Focus(View view)
    {
        foreach (var other in Views<View>(Sheet).Concat(Views<View>(Page)).Where(v => v.IsFocused && v != view))
            ((IView)other).IsFocused = false;
        ((IView)view).IsFocused = true;
    }

    /// <summary>The n-th visible view of type T, on the sheet first, whose name, text, placeholder or handler is the key.</summary>
    T Find<T>(string key, int n, Func<T, bool> also = null) where T : View =>
        Views<T>(Sheet).Concat(Views<T>(Page)).Where(v => also == null || also(v))
            .Where(v => Names(v).Any(name => string.Equals(name, key, StringComparison.OrdinalIgnoreCase))).Skip(n - 1).FirstOrDefault();

    static IEnumerable<T> Views<T>(Element root) where T : Element
    {
        if (root == null) yield break;
        if (root is T t) yield return t;
        if (root is VisualElement { IsVisible: false }) yield break;
        foreach (var child in ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>())
            foreach (var v in Views<T>(child))
                yield return v;
    }

    IEnumerable<string> Names(Element view)
    {
        yield return NameOf(view);
        if (view is Button b) { yield return b.Text; yield return Handler(b); }
        if (view is Entry e) yield return e.Placeholder;
    }

    /// <summary>The x:Name a view has on the page or sheet that holds it.</summary>
    string NameOf(Element view)
    {
        foreach (var owner in new Element[] { Sheet, Page }.Where(o => o != null))
            foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (field.FieldType.IsAssignableTo(typeof(Element)) && field.GetValue(owner) == view)
                    return field.Name;
        return null;
    }

    /// <summary>The method a button's Clicked calls: the name a finger can use where the button shows only an icon.</summary>
    static string Handler(Button button) =>
        (typeof(Button).GetField("Clicked", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(button) as Delegate)?.GetInvocationList().FirstOrDefault()?.Method.Name;

    static string Shown(string text) => text == null ? "" : new string(text.Where(c => c < '\ue000' || c > '\uf8ff').ToArray()).Trim();

    /// <summary>A button shows its text, or, where it shows only an icon, its name or handler.</summary>
    string Label(Button b) => !string.IsNullOrEmpty(b.Text) && Shown(b.Text) == b.Text ? "(" + b.Text + ")" : "[" + (NameOf(b) ?? Handler(b)) + "]";

    /// <summary>The screen as text: the page's title, toolbar, views in visual-tree order, lists numbered, then the sheet over it.</summary>
    public string Screen() => Ui.Run(() =>
    {
        var s = new StringBuilder();
        var page = Page;
        s.AppendLine("=== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ===");
        if (page.ToolbarItems.Count > 0)
            s.AppendLine("toolbar: " + string.Join("  ", page.ToolbarItems.Select((t, i) => (i + 1) + " " + Handler(t))));
        Write(s, page, "");
        if (Sheet is BottomSheet sheet)
        {
            s.AppendLine("--- sheet " + sheet.GetType().Name + " (close) ---");
            Write(s, sheet, "");
        }
        return JoinButtons(s.ToString());
    });

    /// <summary>Buttons next to each other share one line, as a keypad or a row of buttons does.</summary>
    static string JoinButtons(string screen)
    {
        var lines = new List<string>();
        foreach (var line in screen.Split('\n'))
            if (line.StartsWith("button ") && lines.Count > 0 && lines[^1].StartsWith("button "))
                lines[^1] += "  " + line["button ".Length..];
            else
                lines.Add(line);
        return string.Join("\n", lines);
    }

    static string Handler(ToolbarItem item) =>
        (typeof(MenuItem).GetField("Clicked", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(item) as Delegate)?.GetInvocationList().FirstOrDefault()?.Method.Name ?? item.Text;

    void Write(StringBuilder s, Element root, string indent)
    {
        if (root is VisualElement { IsVisible: false }) return;
        switch (root)
        {
            case Label l when Shown(l.Text).Length > 0: s.AppendLine(indent + Shown(l.Text)); return;
            case Button b: s.AppendLine(indent + "button " + Label(b)); return;
            case Entry e: s.AppendLine(indent + "entry " + (NameOf(e) ?? e.Placeholder) + (e.Parent is SfTextInputLayout t ? " (" + t.Hint + ")" : "") + ": \"" + e.Text + "\""); return;
            case SfNumericEntry n: s.AppendLine(indent + "number " + NameOf(n) + ": " + n.Value); return;
            case Switch sw: s.AppendLine(indent + "switch " + NameOf(sw) + ": " + (sw.IsToggled ? "on" : "off")); return;
            case SfListView list: WriteList(s, list, indent); return;
        }
        foreach (var child in ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>())
            Write(s, child, indent);
        if (root is SfTextInputLayout { HasError: true } input)
            s.AppendLine(indent + "  ! " + input.ErrorText);
    }

    void WriteList(StringBuilder s, SfListView list, string indent)
    {
        var items = list.DataSource.DisplayItems.ToList();
        s.AppendLine(indent + "list (" + items.Count(i => i is not GroupResult) + " items):");
        object last = null;
        foreach (var view in ((Layout)list.Content).Children.OfType<View>())
        {
            var line = new StringBuilder();
            foreach (var v in Views<View>(view))
                if (v is Label l && Shown(l.Text).Length > 0) line.Append(Shown(l.Text) + " | ");
                else if (v is Button b) line.Append("button " + Label(b) + " | ");
            var number = items.IndexOf(view.BindingContext) + 1;
            var head = view.BindingContext == last ? "     swipe: " : number + ". " + (view.BindingContext is GroupResult ? "== " : "");
            s.AppendLine(indent + "  " + head + line.ToString().TrimEnd(' ', '|'));
            last = view.BindingContext;
        }
    }
}
