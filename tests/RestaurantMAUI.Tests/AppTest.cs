using System.Diagnostics;
using System.Runtime.CompilerServices;
using DeviceHost;
using RestaurantMAUI.Helpers;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RestaurantMAUI.Tests;

/// <summary>
/// Each test gets a fresh device (local database in its own folder), a fresh server stand-in on 127.0.0.3
/// (kitchen printer 127.0.0.3, bar printer 127.0.0.4), and the app's shared state as a new start leaves it.
/// </summary>
public abstract class AppTest : IDisposable
{
    public const string Host = "127.0.0.3", BarHost = "127.0.0.4";
    static int run;
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "restaurant-tests-" + Environment.ProcessId, (++run).ToString());
    Process server;
    protected Phone phone;

    [ModuleInitializer]
    internal static void LocalData() =>
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "restaurant-tests-" + Environment.ProcessId));

    protected AppTest()
    {
        Directory.CreateDirectory(dir);
        App.databaseLocal?.DeleteAllAppSettings().Wait();
        App.databaseLocal?.DeleteUserData().Wait();
        RestAPI.KillAllData();
        Constants.Settings = new AppSettings();
        Constants.Utilizator = new UtilizatoriClass();
        Constants.MasaSelectata = new MeseData();
        App.variableTimer = 10;
    }

    /// <summary>The server stand-in, started as the README starts it, printing into this test's folder.</summary>
    protected void StartServer()
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "RestaurantMAUI.slnx"))) root = Path.GetDirectoryName(root);
        var dll = Directory.GetFiles(Path.Combine(root, "stubs/Server/bin"), "RestaurantServer.dll", SearchOption.AllDirectories)
            .OrderByDescending(File.GetLastWriteTimeUtc).First();
        server = Process.Start(new ProcessStartInfo("dotnet", new[] { dll, "--urls", $"http://{Host}:52773;http://{Host}:8055",
            "--Printers:Kitchen=" + Host, "--Printers:Bar=" + BarHost, "--Printouts=" + dir }) { RedirectStandardOutput = true, WorkingDirectory = dir });
        server.StandardOutput.ReadLine();
        Until(() => { try { return new System.Net.Sockets.TcpClient(Host, 52773).Connected; } catch { return false; } }, "the server to listen");
    }

    /// <summary>Settings stored on the device as Configuration saves them, pointing at the server stand-in.</summary>
    protected static void StoreSettings(bool printDelete = false, bool printComputer = false, bool returnReceipt = false, int refresh = 0)
    {
        var s = new AppSettings
        {
            IP = Host, Port = "52773", CSP = "csp/casan/rest/", IPPrinter = Host, PortPrinter = "8055", PrinterIP = Host, PrinterIPBAR = BarHost,
            Company = "SAMPLE VENUE", Address = "Example Street 1", CF = "RO1", PrintDelete = printDelete, PrintComputer = printComputer,
            ReturnReceipt = returnReceipt, RefreshTimmer = refresh,
        };
        s.CacheURL = s.IP + ":" + s.Port + "/" + s.CSP;
        App.databaseLocal.SaveAppSettings(s).Wait();
    }

    /// <summary>A waiter stored as logged in, as the login page leaves it.</summary>
    protected static void StoreUser(string pin = "1234") => App.databaseLocal.SaveUserData(new UtilizatoriClass { Pin = pin }).Wait();

    /// <summary>Starts the app on the phone stand-in and waits until its first screen has settled.</summary>
    protected string Start()
    {
        phone = Phone.Start();
        Until(() => phone.Page is not UI.Main.SplashPage, "the splash page to go");
        return phone.Do("show");
    }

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

    /// <summary>What a printer got, from the server stand-in's printout file: "kitchen", "bar" or "computer".</summary>
    protected string Printed(string printer)
    {
        var file = Path.Combine(dir, printer + ".txt");
        return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    public void Dispose()
    {
        if (server != null) { server.Kill(true); server.WaitForExit(); }
    }
}
