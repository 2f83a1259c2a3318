/*
 * Tests the hall and table screens as a waiter who is already logged in. Each test drives the app
 * with Do commands, then checks the returned screen text and the shared Constants lists.
 * ServerAdds seeds bill lines on the server, and phone.Ui.Run plants stale local entries. Toolbar
 * item 1 reloads after a Yes/No question that decides whether local lists are cleared first.
 */
using RestaurantMAUI.Helpers;
using RestaurantMAUI.UI.Main;

namespace RestaurantMAUI.Tests;

/// <summary>Jobs 4, 5 and 17: halls, tables and the auto refresh.</summary>
public class HallsTest : AppTest
{
    [Fact]
    public void SearchKeepsTheHallsThatMatch()
    {
        StartLoggedIn();
        // "Terasa" stays for a lowercase query, so matching ignores case; "Sala Mare" has no "ter"
        // and drops out.
        var screen = Do("type entrySearch ter");
        Assert.Contains("Terasa", screen);
        Assert.DoesNotContain("Sala Mare", screen);
    }

    [Fact]
    public void AHallShowsOnlyItsTablesWithTheirTotalsAndSearchKeepsTheMatches()
    {
        StartLoggedIn();
        // The line is on table ID 4, which the check below shows as "Terasa 1", so totals attach
        // by table ID.
        ServerAdds(new { GUID = "t4", Masa = 4, Litera = "A", Cod = "A04", Explicatii = "Bere 0.5l", Cantitate = 2, Pret = 14, Valoare = 28, ValoareFinala = 28 });
        // "No" reloads without clearing so the new line arrives, then the second hall opens.
        var screen = Do("toolbar 1", "No", "item 2");
        Assert.Contains("Terasa 1 | 28.00 lei", screen);
        Assert.Contains("Terasa 3", screen);
        Assert.DoesNotContain("Masa 1", screen);
        // "t2" does not occur in "Terasa 2" as written, yet that table stays, so the filter is not
        // a plain substring of the displayed name alone.
        screen = Do("type entrySearch t2");
        Assert.Contains("Terasa 2", screen);
        Assert.DoesNotContain("Terasa 1", screen);
    }

    [Fact]
    public void LoggingOutForgetsTheStoredWaiterAndOpensTheLogin()
    {
        StartLoggedIn();
        Do("toolbar 3");
        Assert.IsType<LoginPage>(phone.Page);
        Assert.Null(App.databaseLocal.GetUserData().Result);
    }

    [Theory]
    [InlineData("Yes", false)]
    [InlineData("No", true)]
    public void ResetClearsTheDataWhenConfirmedAndReloadsItEitherWay(string answer, bool oldHallStays)
    {
        StartLoggedIn();
        // The server does not send hall 99, so whether it survives shows whether the local list
        // was cleared.
        phone.Ui.Run(() => Constants.SaliData.Add(new SaliData { ID = 99, Cod = "X", Denumire = "Old hall" }));
        var screen = Do("toolbar 1", answer);
        Assert.Equal(oldHallStays, screen.Contains("Old hall"));
        Assert.Contains("Sala Mare", screen);
        Assert.Equal(10, Constants.ArticoleData.Count);
    }

    [Fact]
    public void AReloadDropsWhatTheServerMarksInactiveAndTakesItsNewValues()
    {
        StartLoggedIn();
        Assert.DoesNotContain("Salon inchis", Do("show"));
        Assert.DoesNotContain(Constants.ArticoleData, a => a.ID == 11);
        // As stored while the hall and the table were still active, and the article had its old price.
        phone.Ui.Run(() =>
        {
            Constants.SaliData.Add(new SaliData { ID = 3, Cod = "S3", Denumire = "Salon inchis" });
            Constants.MeseData.Add(new MeseData { ID = 7, Sala = 1, Cod = "M7", Denumire = "Masa scoasa" });
            // Puts article ID 4 in the fourth slot at price 10; the reload must restore the
            // server's 14.
            Constants.ArticoleData[3] = new ArticoleProduse { ID = 4, Cod = "A04", CodOriginal = "A04", Denumire = "Bere 0.5l", Pret = 10 };
        });
        var screen = Do("toolbar 1", "No");
        Assert.DoesNotContain("Salon inchis", screen);
        Assert.Contains("Terasa", screen);
        Assert.Equal(14, Constants.ArticoleData.Single(a => a.ID == 4).Pret);
        Assert.DoesNotContain("Masa scoasa", Do("item 1"));
    }

    [Fact]
    public void ALineAddedOrChangedOnTheServerReachesTheAppAfterTheRefreshInterval()
    {
        // Set before the app starts, so refreshes come often enough for the 5000 limits below.
        App.variableTimer = 1;
        StartLoggedIn();
        ServerAdds(new { GUID = "from-another-phone", Masa = 1, Litera = "B", Cod = "A09", Explicatii = "Papanasi", Cantitate = 1, Pret = 24, Valoare = 24, ValoareFinala = 24 });
        Until(() => Constants.Bon.Any(b => b.GUID == "from-another-phone") && Constants.MeseData.First(m => m.ID == 1).Total == 24, "the refresh", 5000);
        // The same object is read again after the change, so the refresh must update the existing
        // line in place.
        var line = Constants.Bon.Single(b => b.GUID == "from-another-phone");
        ServerAdds(new { GUID = "from-another-phone", Masa = 1, Litera = "B", Cod = "A09", Explicatii = "Papanasi", Cantitate = 2, Pret = 24, Valoare = 48, ValoareFinala = 48 });
        Until(() => line.Cantitate == 2 && line.ValoareFinala == 48, "the change", 5000);
    }
}
