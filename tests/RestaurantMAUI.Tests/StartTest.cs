/*
 * Tests the start, configuration and login flows. Some tests start a server and store settings
 * before Start, and some store a waiter with only a PIN. Each test drives the screens with Do
 * commands and reads the result through phone.Page, the returned screen text and the local
 * database, which holds the app settings and the stored waiter. The helpers are called in a set
 * order: the server is started and the settings stored before Start.
 */
using RestaurantMAUI.Helpers;
using RestaurantMAUI.Resources.Resx;
using RestaurantMAUI.UI.Main;
using RestaurantMAUI.UI.Restaurant;

namespace RestaurantMAUI.Tests;

/// <summary>Jobs 1 to 3: the start, the configuration and the login.</summary>
public class StartTest : AppTest
{
    [Fact]
    public void AStoredWaiterLogsInAgainAndSeesTheServersHalls()
    {
        var screen = StartLoggedIn();
        Assert.IsType<SaliPage>(phone.Page);
        // Both halls show zero because the server has no bill lines yet.
        Assert.Contains("Sala Mare | 0.00 lei", screen);
        Assert.Contains("Terasa | 0.00 lei", screen);
        Assert.Equal("Ana Pop", App.databaseLocal.GetUserData().Result.Nume);
    }

    [Fact]
    public void AWaitersColourWithoutAnAlphaByteKeepsAllItsDigits()
    {
        StartServer();
        StoreSettings();
        // Only the PIN is stored; the name and colour asserted below must be filled in from the
        // server during Start.
        App.databaseLocal.SaveUserData(new UtilizatoriClass { Pin = "4321" }).Wait();
        Start();
        Assert.Equal(("Maria Rus", "#ff8000"), (Constants.Utilizator.Nume, App.databaseLocal.GetUserData().Result.CuloareHex));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("9999")]
    public void WithoutAStoredWaiterThatTheServerKnowsTheLoginPageOpens(string storedPin)
    {
        StartServer();
        StoreSettings();
        // The null case stores no waiter; "9999" is a PIN the server does not know.
        if (storedPin != null) App.databaseLocal.SaveUserData(new UtilizatoriClass { Pin = storedPin }).Wait();
        Start();
        Assert.IsType<LoginPage>(phone.Page);
    }

    [Fact]
    public void TheWaitersPinOnTheKeypadOpensTheHallsAndStoresTheWaiter()
    {
        StartServer();
        StoreSettings();
        Start();
        // DeleteItem removes the 9, so the entered PIN is 1, 2, 3, 4, giving "1234".
        Do("tap 1", "tap 2", "tap 9", "tap DeleteItem", "tap 3", "tap 4");
        Assert.IsType<SaliPage>(phone.Page);
        // Loading continues after the halls page opens, so this waits for 2 halls and 10 articles.
        Until(() => Constants.SaliData.Count == 2 && Constants.ArticoleData.Count == 10, "all data to load");
        var stored = App.databaseLocal.GetUserData().Result;
        Assert.Equal(("1234", "Ana Pop", "#1976d2"), (stored.Pin, stored.Nume, stored.CuloareHex));
    }

    [Theory]
    [InlineData(true, "tap 9|tap 9|tap 9|tap 9", nameof(AppResources.InvalidPasscode))]
    [InlineData(true, "tap DoneItem", nameof(AppResources.PasscodeEmpty))]
    [InlineData(false, "tap 1|tap 2|tap 3|tap 4", nameof(AppResources.NoConfiguration))]
    public void ALoginThatCannotGoOnSaysWhy(bool configured, string keys, string message)
    {
        StartServer();
        if (configured) StoreSettings();
        Start();
        // Keys are joined with '|' in the data rows; message is a resource name, looked up below.
        var screen = Do(keys.Split('|'));
        Assert.IsType<LoginPage>(phone.Page);
        Assert.Contains(AppResources.ResourceManager.GetString(message), screen);
        // A failed login stores no waiter.
        Assert.Null(App.databaseLocal.GetUserData().Result);
    }

    [Fact]
    public void EmptyOrNonDigitFieldsShowTheirErrorsAndNothingIsSaved()
    {
        Start();
        // "52a" has a letter, so the port gets PortInvalid; the other fields stay empty and each
        // shows its own error.
        var screen = Do("tap ConfigurationClicked", "type entryPort 52a", "tap SaveSettingsClicked");
        foreach (var error in new[] { AppResources.IPEmpty, AppResources.PortInvalid, AppResources.CSPEmpty, AppResources.CompanyEmpty, AppResources.AddressEmpty, AppResources.CFEmpty })
            Assert.Contains("! " + error, screen);
        // Typing nothing empties the port, which now reports PortEmpty instead.
        Assert.Contains("! " + AppResources.PortEmpty, Do("type entryPort", "tap SaveSettingsClicked"));
        Assert.IsType<Configuration>(phone.Page);
        Assert.Null(App.databaseLocal.GetAppSettings().Result);
    }

    [Fact]
    public void APresetCompletedWithThisMachinesAddressesIsSavedAndBuildsTheServerAddress()
    {
        Start();
        // "Sample Venue" picks the preset; its addresses are then replaced by this machine's Host,
        // with the bar printer on BarHost.
        Do("tap ConfigurationClicked", "tap ImportSettings", "Sample Venue", "type entryIP " + Host, "type entryIPPrinter " + Host,
           "type entryPrinterIP " + Host, "type entryPrinterIPBAR " + BarHost, "toggle switchPrint", "type entryRefresh 7", "tap SaveSettingsClicked");
        Assert.IsType<LoginPage>(phone.Page);
        var saved = App.databaseLocal.GetAppSettings().Result;
        // CacheURL is built by adding ":52773/csp/casan/rest/" to the IP field, and the company
        // name is saved in upper case.
        Assert.Equal((Host + ":52773/csp/casan/rest/", "SAMPLE VENUE", BarHost, true, 7), (saved.CacheURL, saved.Company, saved.PrinterIPBAR, saved.PrintDelete, saved.RefreshTimmer));
        // Saving also sets the refresh interval for the running app.
        Assert.Equal(7, App.variableTimer);
    }

    [Theory]
    [InlineData("next entryCF")]
    [InlineData("back")]
    public void AValidFormIsAlsoSavedByNextOnTheLastFieldOrByLeaving(string command)
    {
        Start();
        // Only the IP is typed after the preset, so the rest of the form comes from "Harbor
        // Grill".
        Do("tap ConfigurationClicked", "tap ImportSettings", "Harbor Grill", "type entryIP " + Host, command);
        Assert.IsType<LoginPage>(phone.Page);
        Assert.Equal(Host + ":52773/csp/casan/rest/", App.databaseLocal.GetAppSettings().Result.CacheURL);
    }
}
