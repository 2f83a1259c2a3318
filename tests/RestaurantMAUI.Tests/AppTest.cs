using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using DeviceHost;
using Newtonsoft.Json.Linq;
using RestaurantMAUI.Helpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RestaurantMAUI.Tests;

/// <summary>
/// Each test gets a fresh device (local database emptied), a fresh server stand-in on 127.0.0.3
/// (kitchen printer 127.0.0.3, bar printer 127.0.0.4), and the app's shared state as a new start leaves it.
/// </summary>
public abstract class AppTest : IDisposable
{
    public const string Host = "127.0.0.3", BarHost = "127.0.0.4";
    static readonly string root = Path.Combine(Path.GetTempPath(), "restaurant-tests-" + Environment.ProcessId);
    static int run;
    protected readonly string dir = Path.Combine(root, (++run).ToString());
    static readonly HttpClient http = new();
    Process server;
    protected Phone phone;

    [ModuleInitializer]
    internal static void LocalData() => Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);

    protected AppTest()
    {
        Directory.CreateDirectory(dir);
        App.databaseLocal.DeleteAllAppSettings().Wait();
        App.databaseLocal.DeleteUserData().Wait();
        RestAPI.KillAllData();
        Constants.Settings = new AppSettings();
        Constants.Utilizator = new UtilizatoriClass();
        Constants.MasaSelectata = new MeseData();
        App.variableTimer = 3600;
    }

    /// <summary>The server stand-in, started as the README starts it, printing into this test's folder.</summary>
    protected void StartServer()
    {
        if (server != null) return;
        var top = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(top, "RestaurantMAUI.slnx"))) top = Path.GetDirectoryName(top);
        var dll = Directory.GetFiles(Path.Combine(top, "stubs/Server/bin"), "RestaurantServer.dll", SearchOption.AllDirectories)
            .OrderByDescending(File.GetLastWriteTimeUtc).First();
        server = Process.Start(new ProcessStartInfo("dotnet", new[] { dll, "--urls", $"http://{Host}:52773;http://{Host}:8055",
            "--Printers:Kitchen=" + Host, "--Printers:Bar=" + BarHost, "--Printouts=" + dir }) { RedirectStandardOutput = true, WorkingDirectory = dir });
        server.OutputDataReceived += (_, _) => { };
        server.BeginOutputReadLine();
        Until(() => { try { using var c = new System.Net.Sockets.TcpClient(Host, 52773); return true; } catch { return false; } }, "the server to listen");
    }

    /// <summary>Settings stored on the device as Configuration saves them, pointing at the server stand-in.</summary>
    protected static void StoreSettings(bool printDelete = false, bool printComputer = false, bool returnReceipt = false)
    {
        var s = new AppSettings
        {
            IP = Host, Port = "52773", CSP = "csp/casan/rest/", IPPrinter = Host, PortPrinter = "8055", PrinterIP = Host, PrinterIPBAR = BarHost,
            Company = "SAMPLE VENUE", Address = "Example Street 1", CF = "RO1", PrintDelete = printDelete, PrintComputer = printComputer, ReturnReceipt = returnReceipt,
        };
        s.CacheURL = s.IP + ":" + s.Port + "/" + s.CSP;
        App.databaseLocal.SaveAppSettings(s).Wait();
    }

    /// <summary>Starts the app on the phone stand-in and returns its first settled screen.</summary>
    protected string Start()
    {
        phone = Phone.Start();
        Until(() => phone.Page is not UI.Main.SplashPage, "the splash page to go");
        return phone.Do("show");
    }

    /// <summary>Server, settings and a logged-in waiter (Ana Pop, 1234): the app starts on the halls.</summary>
    protected string StartLoggedIn(bool printDelete = false, bool printComputer = false, bool returnReceipt = false)
    {
        StartServer();
        StoreSettings(printDelete, printComputer, returnReceipt);
        App.databaseLocal.SaveUserData(new UtilizatoriClass { Pin = "1234" }).Wait();
        Start();
        Until(() => Constants.ArticoleData.Count > 0 && Constants.MeseData.Count > 0, "the data to load");
        return phone.Do("show");
    }

    /// <summary>The phone's language and number format for this test ("" leaves the machine's), set before the app starts.</summary>
    protected static void Culture(string name) => CultureInfo.DefaultThreadCurrentCulture = name == "" ? null : new CultureInfo(name);

    /// <summary>Runs the commands one by one, as a user types them, and returns the last screen.</summary>
    protected string Do(params string[] commands) => commands.Aggregate("", (_, c) => phone.Do(c));

    protected static void Until(Func<bool> condition, string what, int ms = 10000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(ms);
        while (!condition())
        {
            if (DateTime.UtcNow > end) throw new TimeoutException("waited for " + what);
            Thread.Sleep(50);
        }
    }

    /// <summary>The bill lines of a table kept in the app.</summary>
    protected static List<BonData> Lines(int table) => Constants.Bon.Where(b => b.Masa == table).ToList();

    /// <summary>The sales lines the server stand-in holds now.</summary>
    protected static JArray ServerLines() =>
        JArray.Parse(http.GetStringAsync($"http://{Host}:52773/csp/casan/rest/getvanzariphone/0/999999").Result);

    /// <summary>A sales line stored on the server as another phone would send it.</summary>
    protected static void ServerAdds(object line) =>
        http.PostAsync($"http://{Host}:52773/csp/casan/rest/creazavanzare", new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(line))).Result.EnsureSuccessStatusCode();

    /// <summary>What a printer got, from the server stand-in's printout file: "kitchen", "bar" or "computer".</summary>
    protected string Printed(string printer)
    {
        var file = Path.Combine(dir, printer + ".txt");
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    public void Dispose()
    {
        phone?.Ui.Stop();
        CultureInfo.DefaultThreadCurrentCulture = null;
        if (server != null) { server.Kill(true); server.WaitForExit(); }
    }
}
