/*
 * Chooses the first page at start-up. It loads the saved settings and user from the local
 * database, checks the stored PIN again through RestAPI.LoginUser, and on success saves the
 * returned user and opens SaliPage. A missing settings row, a missing user, error text in the
 * reply or any exception sends the app to LoginPage.
 */
using RestaurantMAUI.Helpers;

namespace RestaurantMAUI.UI.Main;

public partial class SplashPage : ContentPage
{
	public SplashPage()
	{
		InitializeComponent();
        // MakeLogin is async void and not awaited, so the constructor returns at its first await
        // and the page swap happens later.
        MakeLogin();
    }

    public async void MakeLogin()
    {
        try
        {
            // This check runs before Settings is reloaded below, so it reads whatever
            // Constants.Settings already held.
            if( Constants.Settings.RefreshTimmer > 3)
            {
                App.variableTimer = Constants.Settings.RefreshTimmer;
            }

            Constants.Settings = await App.databaseLocal.GetAppSettings();

            if(Constants.Settings == null)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                return;
            }

            Constants.Utilizator = await App.databaseLocal.GetUserData();

            if (Constants.Utilizator == null)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                return;
            }

            UtilizatoriClass data = await RestAPI.LoginUser(Constants.Utilizator.Pin);

            if (string.IsNullOrEmpty(data.Eroare))
            {
                // Copies the stored PIN onto the reply before it is saved.
                data.Pin = Constants.Utilizator.Pin;
                // Color.FromArgb(int).Name gives the hex digits with alpha first, without leading
                // zeros; padded to eight, dropping two keeps RGB; 0x00FF8000 gives "ff8000" and "#ff8000".
                data.CuloareHex = "#" + System.Drawing.Color.FromArgb(data.Culoare).Name.PadLeft(8, '0').Remove(0, 2);
                Constants.Utilizator = data;
                // The delete runs first so that the save replaces the stored user.
                await App.databaseLocal.DeleteUserData();
                await App.databaseLocal.SaveUserData(Constants.Utilizator);

                RestAPI.LoadAllData();

                Application.Current.MainPage = new NavigationPage(new UI.Restaurant.SaliPage());
            }
            else
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        } 
        catch (Exception)
        {
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
