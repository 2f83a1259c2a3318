namespace RestaurantMAUI.UI.Restaurant;

public partial class SaliPage : ContentPage
{
    public SaliPage()
    {
        InitializeComponent();
        // The list shows the shared hall collection directly, so filtering and reloads act on that
        // same data.
        listViewData.ItemsSource = Helpers.Constants.SaliData;
    }

    async void SettingsClicked(object sender, EventArgs e)
    {
        await Navigation.PushAsync(new UI.Main.Configuration());
    }
    async void LogOutClicked(object sender, EventArgs e)
    {
        await App.databaseLocal.DeleteUserData();
        // The local user data is deleted before the page switch, and a new navigation stack rooted
        // at login replaces the current one, so Back cannot return here.
        Application.Current.MainPage = new NavigationPage(new UI.Main.LoginPage());
    }

    async void HallTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        // The tapped item is cast to a hall record and passed to the tables page.
        await Navigation.PushAsync(new MesePage((Helpers.SaliData)e.DataItem));
    }

    async void RefreshClicked(object sender, EventArgs e)
    {
        // Declining the prompt skips the wipe, but the data is still reloaded below.
        if(await DisplayAlert(RestaurantMAUI.Resources.Resx.AppResources.Reset, RestaurantMAUI.Resources.Resx.AppResources.ResetData, RestaurantMAUI.Resources.Resx.AppResources.Yes, RestaurantMAUI.Resources.Resx.AppResources.No))
        {
            Helpers.RestAPI.KillAllData();
        }
        Helpers.RestAPI.LoadAllData();
    }

    void SearchText(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (listViewData.DataSource != null)
            {
                // The filter is reassigned on every keystroke, and RefreshFilter reapplies it; any
                // exception is ignored.
                listViewData.DataSource.Filter = FilterData;
                listViewData.DataSource.RefreshFilter();
            }
        }
        catch { }
    }
    bool FilterData(object obj)
    {
        if (entrySearch.Text == null)
            return true;

        var vModel = obj as Helpers.SaliData;
        // The match is case-insensitive across the three fields, so "a1" matches the code "A12",
        // and ID 120 matches "12".
        if (vModel.ID.ToString().ToLower().Contains(entrySearch.Text.ToLower())
            || vModel.Denumire.ToLower().Contains(entrySearch.Text.ToLower())
            || vModel.Cod.ToLower().Contains(entrySearch.Text.ToLower()))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    void ScrollStateChanged(object sender, Syncfusion.Maui.ListView.ScrollStateChangedEventArgs e)
    {
        // Focus leaves the search entry whenever the list's scroll state changes.
        if (entrySearch.IsFocused)
        {
            entrySearch.Unfocus();
        }
    }
}
