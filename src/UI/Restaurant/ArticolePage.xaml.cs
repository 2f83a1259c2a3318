/*
 * Lists the articles, either all of them or those of one product group, and adds a tapped one to
 * the selected table's receipt with the chosen course and quantity. A search entry filters the
 * list, four course buttons set the course, and plus, minus and typed edits keep the quantity text
 * usable. Tapping an item reads that quantity text, checks it, builds the course selection and
 * hands everything to FunctionHelper.AddItemBon. Depending on settings it then leaves the page,
 * plays a sound, and always vibrates and shows a confirmation toast.
 */
using Syncfusion.Maui.ListView;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using RestaurantMAUI.Helpers;
using RestaurantMAUI.Resources.Resx;
using System.Globalization;

namespace RestaurantMAUI.UI.Restaurant;

public partial class ArticolePage : ContentPage
{
    /// <summary>
    /// Table whose receipt gets the articles; the constructor overwrites this with the value passed
    /// in.
    /// </summary>
    MeseData masaSelectata = new MeseData();
    /// <summary>
    /// When null after construction, the page shows every article instead of one group.
    /// </summary>
    GrupeProduse grupaSelectata = new GrupeProduse();
    /// <summary>
    /// Course number from 1 to 4, taken from the tapped course button's ClassId; it starts at 1.
    /// </summary>
    int felSelectat = 1;
    public ArticolePage(MeseData masaSElectata, GrupeProduse grupaSElectata = null)
    {
        InitializeComponent();
        this.masaSelectata = masaSElectata;
        this.grupaSelectata = grupaSElectata;
    }

    // Încarcă datele paginii.
    protected override void OnAppearing()
    {
        // Runs on every appearance, so the list source is set again when the user returns to this
        // page.
        LoadData();
    }

    // Încarcă datele specifice pentru pagina de articole.
    private async void LoadData()
    {
        // ItemsSource, Title and Focus are UI properties, so they are set on the main thread.
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            if (grupaSelectata == null)
            {
                entrySearch.Focus();
                listViewData.ItemsSource = Constants.ArticoleData;
            }
            else
            {
                this.Title = AppResources.Articles + " - " + grupaSelectata.Denumire;
                // Keeps only articles whose GrupaProduse equals the group's ID.
                listViewData.ItemsSource = Constants.ArticoleData.Where((rs) => rs.GrupaProduse == grupaSelectata.ID);
            }
        });
    }

    // Adaugă un articol la bon.
    private async void CreazaVanzare(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        try
        {
            if (felSelectat < 1)
            {
                var toastError = Toast.Make("Nu ati selectat felul.", ToastDuration.Short, 14);
                await toastError.Show(new CancellationTokenSource().Token);
                return;
            }

            // The tapped row's data item is cast to ArticoleProduse.
            var objectData = (ArticoleProduse)e.DataItem;

            // The text holds a dot (CantitateChanged) whatever the device's culture. A
            // non-numeric quantity throws here and the catch shows the error; nothing is added.
            double cantitate = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
            // Line total, e.g. 2.5 × a price of 10 gives 25; shown in the final toast.
            double valueTotal = cantitate * objectData.Pret;

            // Quantities below 0.001, including zero and negatives, are refused before anything
            // reaches the receipt.
            if(cantitate < 0.001)
            {
                var toastError = Toast.Make(AppResources.InvalidQuantity, ToastDuration.Short, 14);
                await toastError.Show(new CancellationTokenSource().Token);
                return;
            }

            var objectFel = new FelSelection();
            // Maps course 1–4 to the letters A–D with an icon glyph; any other number leaves
            // objectFel as newly constructed.
            switch(felSelectat)
            {
                case 1:
                    objectFel.Fel = "A";
                    objectFel.FelIcon = "\uf823";
                    break;
                case 2:
                    objectFel.Fel = "B";
                    objectFel.FelIcon = "\uf81e";
                    break;
                case 3:
                    objectFel.Fel = "C";
                    objectFel.FelIcon = "\uf705";
                    break;
                case 4:
                    objectFel.Fel = "D";
                    objectFel.FelIcon = "\ue32b";
                    break;
            }

            // Called only once the course and quantity checks have passed.
            FunctionHelper.AddItemBon(objectData, masaSelectata, objectFel, cantitate);

            // With ReturnReceipt on, the page closes right after the item is added.
            if (Constants.Settings.ReturnReceipt == true)
            {
                if (grupaSelectata != null)
                {
                    // The page directly below this one (the group list) is removed, so the pop
                    // that follows returns two levels back instead of one.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                    await Navigation.PopAsync();
                }
                else
                    await Navigation.PopAsync();
            }

            // Plays success.mp3 from the app package when MakeSound is enabled.
            if (Constants.Settings.MakeSound)
            {
                var audioManager = Plugin.Maui.Audio.AudioManager.Current;
                var stream = await FileSystem.OpenAppPackageFileAsync("success.mp3");
                var player = audioManager.CreatePlayer(stream);
                player.Play();
            }
            Vibration.Vibrate(50);

            // The quantity is shown as typed, followed by the name and the line total in lei.
            var toast = Toast.Make(entryCantitate.Text + "x " + objectData.Denumire + " " + AppResources.AddedToCart + " " + AppResources.Value +" " + valueTotal.ToString() + " lei.", ToastDuration.Short, 14);
            await toast.Show(new CancellationTokenSource().Token);
        }
        catch (Exception ex)
        {
            await Toast.Make(ex.Message, ToastDuration.Short, 14).Show(new CancellationTokenSource().Token);
        }
    }

    // Selectează felul produsului.
    private void SelecteazaFel(object sender, EventArgs e)
    {
        try
        {
            for (int i = 1; i <= 4; i++)
            {
                // Every course button, btnFel1 to btnFel4, is first reset to the unselected light
                // and dark colours.
                Button btn = (Button)Content.FindByName("btnFel" + i.ToString());
                btn.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromHex("#ebedf4"), Color.FromHex("#0b0d14"));
                btn.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#1D357C"), Color.FromHex("#839BE2"));
            }

            Button button = sender as Button;
            // The tapped button gets the swapped colours, marking it as the current course.
            button.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromHex("#1D357C"), Color.FromHex("#839BE2"));
            button.SetAppThemeColor(Button.TextColorProperty, Color.FromHex("#ebedf4"), Color.FromHex("#0b0d14"));
            // If ClassId is not a number, the parse throws and the empty catch leaves felSelectat
            // unchanged.
            felSelectat = int.Parse(button.ClassId);
        }
        catch (Exception ex)
        {

        }
    }

    // Caută text în lista de articole.
    private void SearchText(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (listViewData.DataSource != null)
            {
                // The filter is attached and re-run on each keystroke, so the list follows the
                // current search text.
                listViewData.DataSource.Filter = FilterData;
                listViewData.DataSource.RefreshFilter();
            }
        }
        catch
        {

        }
    }

    // Filtrează articolele după textul introdus.
    private bool FilterData(object obj)
    {
        // A null search text shows all rows; an empty string also matches all, since every text
        // contains it.
        if (entrySearch.Text == null)
            return true;

        var tempFilter = obj as ArticoleProduse;
        // Case-insensitive match on ID, name, code or original code, e.g. "12" matches ID 123.
        if (tempFilter.ID.ToString().ToLower().Contains(entrySearch.Text.ToLower()) ||
            tempFilter.Denumire.ToLower().Contains(entrySearch.Text.ToLower()) ||
            tempFilter.Cod.ToLower().Contains(entrySearch.Text.ToLower()) ||
            tempFilter.CodOriginal.ToLower().Contains(entrySearch.Text.ToLower()))
            return true;
        return false;
    }

    // Ascunde tastatura la scroll.
    private void ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
    {
        if (entrySearch.IsFocused)
        {
            entrySearch.Unfocus();
        }
    }

    // Asigură cantitate valabilă.
    private void CantitateChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(entryCantitate.Text))
            {
                // An emptied entry becomes 0.001, the smallest quantity CreazaVanzare accepts.
                entryCantitate.Text = "0.001";
            }
            else
            {
                // Commas become dots so the invariant-culture parses read the text.
                entryCantitate.Text = entryCantitate.Text.Replace(",", ".");

                if (entryCantitate.Text.Count((rs) => rs == '.') > 1)
                {
                    // With a second dot, the last character is dropped, e.g. "1.5." becomes "1.5".
                    entryCantitate.Text = entryCantitate.Text[..^1];
                }
            }
        }
        catch
        {

        }
    }

    // Scade cantitatea cu 1.
    private void MinusQuantity(object sender, EventArgs e)
    {
        try
        {
            double currentQ = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
            // Only positive values are lowered, so 0.5 becomes -0.5, which CreazaVanzare then
            // refuses.
            if (currentQ > 0)
            {
                entryCantitate.Text = (currentQ - 1).ToString();
            }
        }
        catch
        {

        }
    }

    // Mărește cantitatea cu 1.
    private void PlusQuantity(object sender, EventArgs e)
    {
        try
        {
            double currentQ = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
            // A text that does not parse throws, and the empty catch leaves the quantity as it
            // was.
            entryCantitate.Text = (currentQ + 1).ToString();
        }
        catch
        {

        }
    }
}
