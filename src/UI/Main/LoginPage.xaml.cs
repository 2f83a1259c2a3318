/*
 * A four-digit PIN login screen. Keypad buttons append digits to pinCode, and RefillData tints the
 * indicator views brd0 to brd3 to show how many digits have been entered. Entering a fourth digit,
 * or pressing done, calls StartLogin. StartLogin requires Constants.Settings to be loaded already;
 * it then calls ValidateEntry, which re-reads the settings and checks them, and authenticates the
 * PIN through RestAPI. On success the user is saved locally and the main page is replaced with the
 * rooms page; every failure shows a message in errorBorder.
 */
using RestaurantMAUI.Helpers;
using Syncfusion.Maui.ListView;
using Xe.AcrylicView;

namespace RestaurantMAUI.UI.Main;

public partial class LoginPage : ContentPage
{
    /// <summary>
    /// Holds the digits entered so far. PressKeyboard caps it at four, and DeleteItem removes the
    /// last one.
    /// </summary>
    string pinCode = "";

    public LoginPage()
    {
        InitializeComponent();
    }


    async void ConfigurationClicked(object sender, EventArgs e)
    {
        try
        {
            await Navigation.PushAsync(new Configuration());
        }
        catch (Exception ex)
        {
            // The exception message becomes the alert title and the stack trace its body.
            await DisplayAlert(ex.Message, ex.StackTrace, "ok");
        }
    }


    void PressKeyboard(object sender, EventArgs e)
    {
        try
        {
            // The button's Text is appended as the digit, and any press after the fourth digit is
            // ignored.
            if (pinCode.Length < 4)
            {
                Button b = (Button)sender;
                pinCode += b.Text;

                RefillData();


                // StartLogin is async void and is not awaited; it disables gridNumber to block
                // further presses while the login runs.
                if (pinCode.Length == 4)
                {
                    StartLogin();
                }
            }
        }
        catch (Exception)
        {
        }


    }
    public void RefillData()
    {
        try
        {
            // For pinCode "12", brd0 and brd1 turn green, then the second loop runs 3 down to 2
            // and resets brd3 and brd2 to white in light theme or black in dark.
            for (int i = 0; i < pinCode.Length; i++)
            {
                AcrylicView brd = (AcrylicView)FindByName("brd" + i);
                brd.TintColor = Color.FromHex("#CC00F260");
            }
            for (int i = 3; i >= pinCode.Length; i--)
            {
                AcrylicView brd = (AcrylicView)FindByName("brd" + i);
                brd.SetAppThemeColor(AcrylicView.TintColorProperty, Colors.White, Colors.Black);
            }
        }
        catch (Exception)
        {
        }

    }

    /// <summary>
    /// This can submit fewer than four digits, because ValidateEntry rejects only an empty PIN.
    /// </summary>
    void DoneItem(object sender, EventArgs e)
    {
        StartLogin();
    }
    void DeleteItem(object sender, EventArgs e)
    {
        // Deleting on an empty PIN changes nothing, but the indicators are still redrawn.
        if (!string.IsNullOrEmpty(pinCode))
        {
            pinCode = pinCode.Remove(pinCode.Length - 1);
        }

        RefillData();
    }

    public async Task<bool> ValidateEntry()
    {
        try
        {
            // Each failed check overwrites lblError, so the empty-PIN message replaces the
            // configuration message. The result is true only if no check showed errorBorder.
            errorBorder.IsVisible = false;
            Constants.Settings = await App.databaseLocal.GetAppSettings();


            if (Constants.Settings == null)
            {
                lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.NoConfiguration;
                errorBorder.IsVisible = true;
            }
            else if (string.IsNullOrEmpty(Constants.Settings.CacheURL))
            {
                lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.NoConfiguration;
                errorBorder.IsVisible = true;
            }


            if (string.IsNullOrEmpty(pinCode))
            {
                lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.PasscodeEmpty;
                errorBorder.IsVisible = true;
            }

            return !errorBorder.IsVisible;
        }
        catch (Exception)
        {
            // An exception returns false without setting any message.
            return false;
        }

    }


    async void StartLogin()
    {
        activityLoading.IsVisible = true;
        gridNumber.IsEnabled = false;

        try
        {

            if (Constants.Settings != null)
            {
          
                // App.variableTimer is changed only for values above 3; otherwise it keeps its
                // current value.
                if (Constants.Settings.RefreshTimmer > 3)
                {
                    App.variableTimer = Constants.Settings.RefreshTimmer;
                }



                if (await ValidateEntry() == true)
                {
                    //autentificam userul


                    UtilizatoriClass utilizatorLogat = await RestAPI.LoginUser(pinCode);

                    //in cazul in care pinul este bun, datele sunt valide
                    if (string.IsNullOrEmpty(utilizatorLogat.Eroare))
                    {
                        //il salvam cu pin
                        utilizatorLogat.Pin = pinCode;



                        try
                        {
                            // For a colour built from a number, Name is the hex digits with
                            // alpha first and no leading zeros; padded to eight, 0xFF1976D2 gives
                            // "ff1976d2", which becomes "#1976d2".
                            utilizatorLogat.CuloareHex = "#" + System.Drawing.Color.FromArgb(utilizatorLogat.Culoare).Name.PadLeft(8, '0').Remove(0, 2);

                        }
                        catch
                        {
                            // If the colour conversion fails, the user gets white.
                            utilizatorLogat.CuloareHex = "#ffffff";

                        }


                        Constants.Utilizator = utilizatorLogat;


                        // Deleting before saving leaves only the current user in local storage.
                        await App.databaseLocal.DeleteUserData();
                        await App.databaseLocal.SaveUserData(Constants.Utilizator);

                        RestAPI.LoadAllData();

                        // Replacing MainPage drops the login page, so there is no back navigation
                        // to it.
                        Application.Current.MainPage = new NavigationPage(new RestaurantMAUI.UI.Restaurant.SaliPage());


                    }
                    else
                    {
                        // pinCode is not cleared here, so it still holds four digits and keypad
                        // presses are ignored until digits are deleted.
                        lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.InvalidPasscode;
                        errorBorder.IsVisible = true;
                        activityLoading.IsVisible = false;
                        gridNumber.IsEnabled = true;
                    }

                }
            }
            else
            {
                // This runs when settings were never loaded; ValidateEntry is skipped, so the
                // settings are not re-read on this path.
                errorBorder.IsVisible = true;
                lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.NoConfiguration;

            }
        }
        catch (Exception ex)
        {
            errorBorder.IsVisible = true;
            lblError.Text = RestaurantMAUI.Resources.Resx.AppResources.Error + ": " + ex.Message;
        }

        // Runs on every path, including after the page switch and after the invalid-PIN branch has
        // already reset these controls.
        activityLoading.IsVisible = false;
        gridNumber.IsEnabled = true;


    }



}
