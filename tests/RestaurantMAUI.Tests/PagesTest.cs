/*
 * Builds every page and dialog on the UI thread of a started app and counts each one's visual
 * descendants, so a page whose XAML or resources failed shows up as an almost empty tree.
 */
using RestaurantMAUI.Helpers;
using RestaurantMAUI.UI.Main;
using RestaurantMAUI.UI.Restaurant;

namespace RestaurantMAUI.Tests;

public class PagesTest : AppTest
{
    [Fact]
    public void EveryScreenBuildsFromItsXamlWithTheAppResources()
    {
        Start();
        var line = new BonData { Explicatii = "Pizza", Cod = "P1", Litera = "A" };
        var pages = phone.Ui.Run(() => new Element[]
        {
            new SplashPage(), new LoginPage(), new Configuration(), new SaliPage(), new MesePage(new SaliData()),
            new VanzariPage(new MeseData()), new CategoriPage(new MeseData()), new ArticolePage(new MeseData()),
            new BacsisPage(), new DiscountPage(line), new EditPage(line), new MovePage(line),
        }.Select(p => p.GetType().Name + ":" + p.GetVisualTreeDescendants().Count).ToArray());
        // A page name followed by ":0" or ":1" means almost nothing beyond the root was built.
        Assert.All(pages, p => Assert.DoesNotMatch(":[01]$", p));
    }
}
