using RestaurantMAUI.Helpers;
using RestaurantMAUI.Resources.Resx;
using RestaurantMAUI.UI.Restaurant;

namespace RestaurantMAUI.Tests;

/// <summary>Jobs 6 to 16: a table's bill, what is added to it and done with its lines, and what is printed from it.</summary>
public class BillTest : AppTest
{
    /// <summary>Opens Masa 1 of Sala Mare and adds the articles (by number in the "+" list), each in its course (1 to 4), then goes back to the bill.</summary>
    string Bill(params (int article, int course)[] lines)
    {
        Do("item 1", "item 1");
        // With no lines to add, the bill is shown at once, so a test can see lines the server
        // already held without opening the "+" list.
        if (lines.Length == 0) return Do("show");
        Do("toolbar 2");
        // The course button is tapped before each article so the article lands in that course; the
        // loop relies on the list staying open between articles.
        foreach (var (article, course) in lines)
            Do("tap btnFel" + course, "item " + article);
        // Waits until every line of Masa 1 has a server id above zero, so later checks that
        // compare ids or read the server see the lines stored.
        Until(() => Lines(1).All(l => l.Id > 0), "the server ids");
        return Do("back");
    }

    /// <summary>
    /// Single on a name prefix throws when no line or more than one line starts so, which also
    /// catches an unwanted duplicate.
    /// </summary>
    static BonData Line(string name) => Constants.Bon.Single(b => b.Explicatii.StartsWith(name));

    /// <summary>
    /// Reads the server anew on each call, so it can sit inside Until while the server catches up.
    /// </summary>
    static Newtonsoft.Json.Linq.JToken OnServer(string name) => ServerLines().Single(l => ((string)l["Explicatii"]).StartsWith(name));

    [Fact]
    public void ABillShowsItsTablesLinesByCourseWithTheCourseTotals()
    {
        // The lines are stored before the app starts, so they arrive with its first load; Masa 2's
        // Bere checks that Masa 1's bill leaves it out.
        StartServer();
        ServerAdds(new { GUID = "a", Masa = 1, Litera = "A", Cod = "A01", CodUm = "buc", Explicatii = "Apa plata", Cantitate = 2, Pret = 8, Valoare = 16, ValoareFinala = 16 });
        ServerAdds(new { GUID = "b", Masa = 1, Litera = "A", Cod = "A02", CodUm = "buc", Explicatii = "Cafea", Cantitate = 1, Pret = 9, Valoare = 9, ValoareFinala = 8 });
        ServerAdds(new { GUID = "c", Masa = 1, Litera = "C", Cod = "A09", CodUm = "buc", Explicatii = "Papanasi", Cantitate = 1, Pret = 24, Valoare = 24, ValoareFinala = 24 });
        ServerAdds(new { GUID = "d", Masa = 2, Litera = "A", Cod = "A04", CodUm = "buc", Explicatii = "Bere", Cantitate = 1, Pret = 14, Valoare = 14, ValoareFinala = 14 });
        StartLoggedIn();
        var screen = Bill();
        // Course A's header shows 24 from ValoareFinala, 16 + 8, not 16 + 9 from Valoare; rows
        // count from 1 with each course header as a row, so header C is row 4.
        Assert.Contains("1. == A | 24.00 lei\n  2. Apa plata | x 2 | 16.00 lei", screen);
        Assert.Contains("4. == C | 24.00 lei\n  5. Papanasi", screen);
        Assert.DoesNotContain("Bere", screen);
        // The search "caf" keeps only Cafea, so Papanasi leaves the screen.
        Assert.DoesNotContain("Papanasi", Do("type entrySearch caf"));
    }

    [Fact]
    public void AnArticleTappedInThePlusListIsAddedSentAndCountedInTheTableAndHallTotals()
    {
        StartLoggedIn();
        var screen = Bill((4, 1));
        var line = Line("Bere");
        // Course 1 gives letter A, and the net and VAT parts add up to the final value: 11.76 +
        // 2.24 = 14.
        Assert.Equal(("A", 1d, 14d, 11.76, 11.76, 2.24, 14d), (line.Litera, line.Cantitate, line.Pret, line.PretFaraTva, line.ValoareFaraTVA, line.ValoareTVA, line.ValoareFinala));
        Assert.Equal(line.Id, (int)OnServer("Bere")["Id"]);
        // Each back goes up one level, and both the table and the hall show the line's 14 lei.
        Assert.Contains("Masa 1 | 14.00 lei", Do("back"));
        Assert.Contains("Sala Mare | 14.00 lei", Do("back"));
    }

    [Fact]
    public void TheSameArticleInTheSameCourseAndTableIsOneLineAnotherCourseOrTableGetsItsOwn()
    {
        StartLoggedIn();
        Bill((2, 1), (2, 1), (2, 2));
        var a = Lines(1).Where(l => l.Litera == "A").ToList();
        Assert.Single(a);
        // The two taps merge into one line: 2 × 9 = 18, split as 16.51 + 1.49.
        Assert.Equal((2d, 9d, 18d, 16.51, 1.49), (a[0].Cantitate, a[0].Pret, a[0].ValoareFinala, a[0].ValoareFaraTVA, a[0].ValoareTVA));
        Assert.Single(Lines(1), l => l.Litera == "B");
        // Back to the tables, then Masa 2 is opened and article 2 is added there.
        Do("back", "item 2", "toolbar 2", "item 2");
        Until(() => Lines(2).Count == 1 && Lines(2)[0].Id > 0, "the line of Masa 2");
        // Masa 1's total is 18 + 9 = 27; Masa 2's line is not counted in it.
        Assert.Equal(27, Constants.MeseData.Single(m => m.ID == 1).Total);
        // Three server lines: the merged course A line, the course B line and Masa 2's line.
        Assert.Equal(3, ServerLines().Count);
        // Before the server gives an id (here it does not answer), a second tap still merges.
        phone.Ui.Run(() => Constants.Settings.CacheURL = Host + ":1/csp/casan/rest/");
        Do("item 1", "item 1");
        Assert.Equal(2, Assert.Single(Lines(2), l => l.Articol == 1).Cantitate);
        // Masa 2 still has two lines, its article 2 line and the merged one, so the second tap
        // made no new line.
        Assert.Equal(2, Constants.BonFiltrat.Count);
    }

    [Theory]
    [InlineData("")]
    [InlineData("ro-RO")]
    public void TheQuantityTakesADotForACommaDropsASecondDotAndBelowAThousandthAddsNothing(string culture)
    {
        // Set before the app starts, so the ro-RO run checks the same input under a comma decimal
        // sign.
        Culture(culture);
        StartLoggedIn();
        Assert.Matches(@"4\. Bere 0\.5l \| 14[.,]00 lei", Do("item 1", "item 1", "toolbar 2"));
        // "1,5." becomes "1.5": the comma turns into a dot and the second dot is dropped, in
        // either culture.
        Assert.Contains("entry entryCantitate (Quantity): \"1.5\"", Do("type entryCantitate 1,5."));
        Do("item 1");
        Until(() => Lines(1).Count == 1, "the line");
        // 1.5 of article 1 gives 12, so its unit price is 8.
        Assert.Equal(12, Lines(1)[0].ValoareFinala);
        // A quantity of 0 is below a thousandth, so the tap only shows the toast and adds no line.
        Do("type entryCantitate 0", "item 2");
        Assert.Equal(AppResources.InvalidQuantity, phone.Toasts.Last());
        Assert.Single(Lines(1));
    }

    [Fact]
    public void CategoriesAreSortedByNameAndAGroupShowsOnlyItsArticlesAddingReturnsToTheBill()
    {
        // With returnReceipt, adding an article goes back to the bill, as the page check below
        // shows.
        StartLoggedIn(returnReceipt: true);
        Do("item 1", "item 1");
        var screen = Do("tap OpenCategory");
        Assert.Matches("1. Bauturi\n  2. Deserturi\n  3. Feluri principale", screen);
        // Row 2 is Deserturi, whose list holds Papanasi and not Bere.
        screen = Do("item 2");
        Assert.Contains("Papanasi", screen);
        Assert.DoesNotContain("Bere", screen);
        Do("tap btnFel2", "item 1");
        Assert.IsType<VanzariPage>(phone.Page);
        Until(() => Lines(1).Count == 1 && Lines(1)[0].Id > 0, "the line");
        Assert.Equal(("Papanasi", "B", true), (Lines(1)[0].Explicatii, Lines(1)[0].Litera, Lines(1)[0].EstePreparat));
    }

    [Theory]
    [InlineData("")]
    [InlineData("ro-RO")]
    public void EditingALinesCourseAndQuantityRecomputesItSendsItAndClosesTheSheet(string culture)
    {
        Culture(culture);
        StartLoggedIn();
        Bill((4, 1));
        // Course C, quantity typed as 1,5 and then raised by one with PlusQuantity, gives 2.5.
        Do("tap EditFast 1", "tap btnFel3", "type entryCantitate 1,5", "tap PlusQuantity", "tap DoneClicked");
        Assert.Null(phone.Sheet);
        Assert.IsType<VanzariPage>(phone.Page);
        var line = Line("Bere");
        // 2.5 × 14 = 35, split as 29.41 + 5.59.
        Assert.Equal(("C", 2.5, 35d, 29.41, 5.59, 35d), (line.Litera, line.Cantitate, line.Valoare, line.ValoareFaraTVA, line.ValoareTVA, line.ValoareFinala));
        Assert.Equal(35, Constants.MeseData.Single(m => m.ID == 1).Total);
        // The edit reaches the server after the sheet closes, so it is polled.
        Until(() => (string)OnServer("Bere")["Litera"] == "C" && (double)OnServer("Bere")["Cantitate"] == 2.5, "the edit on the server");
    }

    /// <summary>
    /// Worked finals on Bere at 14: 10% off gives 12.6, 5 off gives 9, and 12.5% (typed with a
    /// comma under ro-RO) gives 12.25.
    /// </summary>
    [Theory]
    [InlineData("entryProcent", "10", 12.6, "")]
    [InlineData("entryFix", "5", 9, "")]
    [InlineData("entryProcent", "12,5", 12.25, "ro-RO")]
    public void ADiscountInPercentOrFixedLowersTheLineAndTheTotalAndIsSent(string entry, string value, double final, string culture)
    {
        Culture(culture);
        StartLoggedIn();
        Bill((4, 1));
        Do("swipe 2", "tap DiscountClicked", "type " + entry + " " + value, "tap DoneClicked");
        Assert.Null(phone.Sheet);
        // Compared to six decimals, as percentages leave inexact doubles.
        Assert.Equal(final, Line("Bere").ValoareFinala, 6);
        Assert.Equal(final, Constants.MeseData.Single(m => m.ID == 1).Total, 6);
        Until(() => Math.Abs((double)OnServer("Bere")["ValoareFinala"] - final) < 1e-6, "the discount on the server");
    }

    [Fact]
    public void ADeletedLineGoesOnlyWhenConfirmedIsMarkedOnTheServerAndItsSlipPrintsInTheKitchen()
    {
        StartLoggedIn(printDelete: true);
        Bill((4, 1), (9, 2));
        // Row 4 is Papanasi in course B; answering No keeps both lines.
        Do("swipe 4", "tap DeleteClicked", "No");
        Assert.Equal(2, Lines(1).Count);
        Do("swipe 4", "tap DeleteClicked", "Yes");
        Assert.Equal("Bere 0.5l", Assert.Single(Lines(1)).Explicatii);
        Assert.Equal(14, Constants.MeseData.Single(m => m.ID == 1).Total);
        // The server keeps the deleted line, marked Sters, so OnServer still finds it.
        Assert.True((bool)OnServer("Papanasi")["Sters"]);
        Until(() => Printed("kitchen").Contains("Papanasi"), "the slip");
        // The slip lists Papanasi with quantity -1, and only the kitchen printer gets it.
        Assert.Matches(@"Papanasi +-1\n", Printed("kitchen"));
        Assert.Equal("", Printed("bar"));
    }

    [Fact]
    public void MoveSaysItIsUnavailableAndChangesNothing()
    {
        StartLoggedIn();
        Bill((4, 1));
        Do("swipe 2", "tap MoveClicked");
        Assert.Equal("Momentan indisponibil.", phone.Toasts.Last());
        Assert.Equal((1, 1), (Lines(1).Count, Constants.Bon.Count));
    }

    [Fact]
    public void ATipAddsOneLineASecondTipReplacesItWithoutTablesItCannotBeAdded()
    {
        StartLoggedIn();
        Bill((4, 1), (9, 2));
        Do("tap CreateTips", "tap 10%", "tap DoneClicked");
        Assert.Null(phone.Sheet);
        var tip = Assert.Single(Lines(1), l => l.Cod == "bacsis");
        // 10% of the 38 lei bill (14 + 24) is 3.8, total 41.8; Tolerance is used because these
        // doubles are inexact.
        Assert.Equal((3.8, 41.8), (tip.ValoareFinala, Constants.MeseData.Single(m => m.ID == 1).Total), new Tolerance());
        // 10 % again is of the bill without its tip.
        Do("tap CreateTips", "tap 10%", "tap DoneClicked");
        // The second 10% is again 3.8, not 10% of 41.8 (4.18), and it replaces the first tip line.
        Assert.Equal(3.8, Assert.Single(Lines(1), l => l.Cod == "bacsis").ValoareFinala, 6);
        Assert.Equal("Bacsis 3.8 lei - procent 10%", tip.Explicatii);
        // A cash tip of 5 replaces the percent tip.
        Do("tap CreateTips", "type entryNumerar 5", "tap DoneClicked");
        Assert.Equal(5, Assert.Single(Lines(1), l => l.Cod == "bacsis").ValoareFinala);
        Until(() => ServerLines().Count(l => (string)l["Cod"] == "bacsis") == 1 && (double)OnServer("Bacsis")["ValoareFinala"] == 5, "the tip on the server");
        // Runs on the UI thread; with no tables listed the tip sheet shows the refusal text.
        phone.Ui.Run(() => Constants.FiltratMeseData.Clear());
        Assert.Contains(AppResources.NoTipsCanBeAdded, Do("tap CreateTips"));
    }

    class Tolerance : IEqualityComparer<(double, double)>
    {
        /// <summary>
        /// A constant hash code sends every comparison to Equals, which allows 1e-6 on each item.
        /// </summary>
        public bool Equals((double, double) x, (double, double) y) => Math.Abs(x.Item1 - y.Item1) < 1e-6 && Math.Abs(x.Item2 - y.Item2) < 1e-6;
        public int GetHashCode((double, double) obj) => 0;
    }

    [Theory]
    [InlineData(false, "bar")]
    [InlineData(true, "computer")]
    public void TheBillPrintsItsLinesDiscountTotalAndTipSuggestions(bool printComputer, string printer)
    {
        // printComputer sends the bill to the computer printer in place of the bar printer.
        StartLoggedIn(printComputer: printComputer);
        Bill((4, 1), (9, 2));
        Do("swipe 2", "tap DiscountClicked", "type entryFix 4", "tap DoneClicked", "tap NotaPlataPrint");
        Until(() => Printed(printer).Contains("TOTAL"), "the bill");
        var bill = Printed(printer);
        // The line prints at its full 14.00 with the discount under it; the total is 14 − 4 + 24 =
        // 34.
        Assert.Matches(@"1 x Bere 0\.5l +14\.00\n<ESC>a2REDUCERE: +4\.00", bill);
        Assert.Matches(@"1 x Papanasi +24\.00", bill);
        Assert.Matches(@"TOTAL: +34\.00", bill);
        Assert.Contains("TIPS NOT INCLUDED!", bill);
        // The 10% suggestion on 34.00 shows 37.
        Assert.Matches(@"\[10%  -> 34\.00lei\.+ 37lei \]", bill);
        Assert.Equal("", Printed(printComputer ? "bar" : "computer"));
    }

    [Fact]
    public void SendingPrintsPreparedLinesInTheKitchenOthersAtTheBarAndNotSentSkipsWhatWasSent()
    {
        StartLoggedIn();
        Bill((4, 1), (9, 2));
        // Print all sends Papanasi, a prepared dish, to the kitchen and Bere to the bar.
        Do("tap SendToPrinter", "Print all");
        Until(() => Printed("bar").Contains("Bere") && Printed("kitchen").Contains("Papanasi"), "both tickets");
        Assert.DoesNotContain("Papanasi", Printed("bar"));
        Assert.DoesNotContain("Bere", Printed("kitchen"));
        // Each sent line is marked with IsDiscount 5, locally and then on the server.
        Assert.All(Lines(1), l => Assert.Equal(5, l.IsDiscount));
        // Article 3 is added, then only the lines not yet sent are printed.
        Do("toolbar 2", "item 3", "back", "tap SendToPrinter", "Print not sent");
        Until(() => Printed("bar").Contains("Limonada"), "the second bar ticket");
        // The text after the last ===== is the second bar ticket, which must not repeat Bere.
        var second = Printed("bar")[Printed("bar").LastIndexOf("=====")..];
        Assert.DoesNotContain("Bere", second);
        // One kitchen order only, as the second send had nothing for the kitchen.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Printed("kitchen"), "Kitchen order"));
        Until(() => ServerLines().All(l => (int)l["IsDiscount"] == 5), "the marks on the server");
    }

    [Fact]
    public void LinesWhoseTicketAPrinterDidNotTakeStayNotSent()
    {
        StartLoggedIn();
        Bill((4, 1), (9, 2));
        phone.Ui.Run(() => Constants.Settings.PrinterIPBAR = "127.0.0.5"); // no printer there
        Do("tap SendToPrinter", "Print all");
        Until(() => Printed("kitchen").Contains("Papanasi"), "the kitchen ticket");
        // Only the kitchen line gets the sent mark 5; Bere stays at 0.
        Assert.Equal((0, 5), (Line("Bere").IsDiscount, Line("Papanasi").IsDiscount));
        phone.Ui.Run(() => Constants.Settings.PrinterIPBAR = BarHost);
        // With the bar printer back, Print not sent now sends Bere alone, and the kitchen still
        // printed once.
        Do("tap SendToPrinter", "Print not sent");
        Until(() => Printed("bar").Contains("Bere"), "the bar ticket");
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Printed("kitchen"), "Kitchen order"));
    }

    [Fact]
    public void ALineDraggedOntoAnotherCourseTakesItsLetterAndIconAndIsSent()
    {
        StartLoggedIn();
        Bill((4, 1), (9, 2));
        // Row 2 (Bere, course A) is dropped on row 4 (Papanasi, course B).
        var screen = Do("drag 2 4");
        var line = Line("Bere");
        Assert.Equal(("B", "\uF81E"), (line.Litera, line.FelIcon));
        // Course A is now empty and no longer shows, so B's header is row 1 and sums 14 + 24 = 38.
        Assert.Contains("1. == B | 38.00 lei", screen);
        Until(() => (string)OnServer("Bere")["Litera"] == "B", "the course on the server");
    }
}
