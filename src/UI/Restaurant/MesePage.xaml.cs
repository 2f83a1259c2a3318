/*
 * Lists the tables of one chosen hall, filters them by search text and opens a sales page for a
 * tapped table. The constructor stores the hall, titles the page and copies matching entries from
 * the shared table list into a new collection bound to the list view. Each text change reapplies a
 * predicate through the list's data source, and scrolling drops the search focus.
 */
using RestaurantMAUI.Helpers;
using RestaurantMAUI.Resources.Resx;
using Syncfusion.Maui.DataSource.Extensions;
using Syncfusion.Maui.ListView;
using static RestaurantMAUI.Helpers.Constants;

namespace RestaurantMAUI.UI.Restaurant;

public partial class MesePage : ContentPage
{
    SaliData selectedHall = new SaliData();
    public MesePage(SaliData selectedHALL)
    {
        InitializeComponent();
        selectedHall = selectedHALL;
        Title = AppResources.Tables + " - " + selectedHALL.Denumire;
        FilerData();
    }

    /// <summary>
    /// Runs on the UI thread, which alone may change the list. Only tables whose Sala equals the
    /// chosen hall's ID are shown.
    /// </summary>
    private async void FilerData()
    {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            // A fresh collection is bound before it is filled, so each call replaces any earlier
            // items.
            FiltratMeseData = new System.Collections.ObjectModel.ObservableCollection<MeseData>();
            listViewData.ItemsSource = FiltratMeseData;
            Constants.MeseData.Where(rs => rs.Sala == selectedHall.ID).ForEach(oneData =>
            {
                FiltratMeseData.Add(oneData);
            });
        });
    }

    async void MeseTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        try
        {
            await Navigation.PushAsync(new VanzariPage((MeseData)e.DataItem));
        }
        catch (Exception err)
        {
            // The message becomes the alert title and the stack trace its body.
            await DisplayAlert(err.Message, err.StackTrace, "ok");
        }
    }

    async void RefreshClicked(object sender, EventArgs e)
    {
        if (await DisplayAlert(AppResources.Reset, AppResources.ResetData, AppResources.Yes, AppResources.No))
        {
            await Navigation.PopAsync();
            RestAPI.KillAllData();
        }

        // Runs whether or not the user confirms the reset.
        RestAPI.LoadAllData();
    }

    void SearchText(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (listViewData.DataSource != null)
            {
                // The predicate is reassigned on each keystroke, then RefreshFilter reruns it over
                // all items.
                listViewData.DataSource.Filter = FilterData;
                listViewData.DataSource.RefreshFilter();
            }
        }
        catch { }
    }

    bool FilterData(object obj)
    {
        // A null search shows every table; empty text also matches, since Contains of an empty
        // string is true.
        if (entrySearch.Text == null) return true;
        var data = obj as MeseData;
        // Case-insensitive substring match; for example, "3" matches a table with ID 13.
        if ((data.ID.ToString().ToLower().Contains(entrySearch.Text.ToLower()))
             || (data.Denumire.ToLower().Contains(entrySearch.Text.ToLower()))
             || (data.Cod.ToLower().Contains(entrySearch.Text.ToLower())))
        {
            return true;
        }
        return false;
    }


    void ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
    {
        if (entrySearch.IsFocused)
            entrySearch.Unfocus();
    }
}
