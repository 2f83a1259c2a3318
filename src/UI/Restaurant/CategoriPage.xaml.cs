/*
 * Shows the product groups sorted by name and, when one is tapped, opens ArticolePage for that
 * group together with the table passed to the constructor.
 */
using RestaurantMAUI.Helpers;
using Syncfusion.Maui.ListView;

namespace RestaurantMAUI.UI.Restaurant;

public partial class CategoriPage : ContentPage
{
	Helpers.MeseData masaSelectata = new Helpers.MeseData();
	public CategoriPage(Helpers.MeseData masaSElectata)
	{
		InitializeComponent();
		masaSelectata = masaSElectata;
	}

	protected override async void OnAppearing()
	{
		await MainThread.InvokeOnMainThreadAsync(() =>
		{
			// Set on every appearance, so the list is rebuilt on returning from ArticolePage.
			listViewData.ItemsSource = Helpers.Constants.GrupeData.OrderBy(rs => rs.Denumire);

		});

	}

	private async void CategoryTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
	{
		await Navigation.PushAsync(new ArticolePage(masaSelectata, (GrupeProduse)e.DataItem));
	}


}
