/*
 * Loads the shared settings object into this page's switches and text entries, lets the user edit
 * them, and writes them back to local storage. BindData fills the controls from Constants.Settings
 * when the page is built. SaveData copies the controls back into that same object, derives the
 * cache URL and the refresh timer, persists it and pops the page. Every save path runs
 * ValidateData first: the save button, completing the entry tagged "10", and leaving the page. So
 * nothing is written while a required field is empty or the port has a non-digit. ImportSettings
 * only fills entries from fixed presets and leaves saving to those paths.
 */
using RestaurantMAUI.Helpers;
using Syncfusion.Maui.Inputs;

namespace RestaurantMAUI.UI.Main;

public partial class Configuration : ContentPage
{
    public Configuration()
    {
        InitializeComponent();
        // InitializeComponent must run first, because BindData writes to the named controls it
        // creates.
        BindData();
    }

    /// <summary>
    /// Copies each stored value into its control, one assignment per control. If any line throws,
    /// the catch stops the copying, so controls after that line keep their XAML defaults.
    /// </summary>
    public void BindData()
    {
        try
        {
            // A fresh AppSettings keeps the reads below from dereferencing null. It is also stored
            // back into the shared field, so SaveData later writes to this same instance.
            if (Constants.Settings == null)
            {
                Constants.Settings = new AppSettings();
            }
            switchReturn.IsToggled = Constants.Settings.ReturnReceipt;
            switchMaintain.IsToggled = Constants.Settings.MaintainConfig;
            switchPrint.IsToggled = Constants.Settings.PrintDelete;
            switchMaintainQuantity.IsToggled = Constants.Settings.MaintainConfigQuantity;
            switchSound.IsToggled = Constants.Settings.MakeSound;
            switchPrintIP.IsToggled = Constants.Settings.PrintComputer;
            entryIP.Text = Constants.Settings.IP;
            entryIPPrinter.Text = Constants.Settings.IPPrinter;
            entryPort.Text = Constants.Settings.Port;
            entryPortPrinter.Text = Constants.Settings.PortPrinter;
            entryCSP.Text = Constants.Settings.CSP;
            entryPrinterIP.Text = Constants.Settings.PrinterIP;
            entryPrinterIPBAR.Text = Constants.Settings.PrinterIPBAR;
            entryCompany.Text = Constants.Settings.Company;
            entryAddress.Text = Constants.Settings.Address;
            entryCF.Text = Constants.Settings.CF;
            // The refresh interval is the only numeric control; SaveData reads it back through
            // Convert.ToInt32.
            entryRefresh.Value = Constants.Settings.RefreshTimmer;
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Handles the return key on each entry. The entry's ClassId chooses the next entry to focus,
    /// giving the order port, printer IP, printer port, CSP, printer IP, bar printer IP, company,
    /// address, CF. ClassId "10" submits instead. Any other ClassId does nothing.
    /// </summary>
    private void NextCompleted(object sender, EventArgs e)
    {
        // The cast throws InvalidCastException if the handler is wired to anything other than an
        // Entry.
        var entry = (Entry)sender;
        if (entry.ClassId == "1")
        {
            entryPort.Focus();
        }
        else if (entry.ClassId == "2")
        {
            entryIPPrinter.Focus();
        }
        else if (entry.ClassId == "3")
        {
            entryPortPrinter.Focus();
        }
        else if (entry.ClassId == "4")
        {
            entryCSP.Focus();
        }
        else if (entry.ClassId == "5")
        {
            entryPrinterIP.Focus();
        }
        else if (entry.ClassId == "6")
        {
            entryPrinterIPBAR.Focus();
        }
        else if (entry.ClassId == "7")
        {
            entryCompany.Focus();
        }
        else if (entry.ClassId == "8")
        {
            entryAddress.Focus();
        }
        else if (entry.ClassId == "9")
        {
            entryCF.Focus();
        }
        else if (entry.ClassId == "10")
        {
            // Same validate-then-save sequence as the save button, so a keyboard submit cannot
            // bypass validation.
            if (ValidateData())
            {
                SaveData();
            }
        }
    }

    /// <summary>
    /// Checks all ten entries and returns true only if none failed. It does not stop at the first
    /// failure, so every invalid field shows its own error text at once.
    /// </summary>
    private bool ValidateData()
    {
        try
        {
            // Clears the error flags left by the previous attempt; without this a field that was
            // fixed would still show its old error.
            tilIP.HasError = false;
            tilPort.HasError = false;
            tilCSP.HasError = false;
            tilIPPrinter.HasError = false;
            tilPortPrinter.HasError = false;
            tilPrinterIP.HasError = false;
            tilPrinterIPBAR.HasError = false;
            tilCompany.HasError = false;
            tilAddress.HasError = false;
            tilCF.HasError = false;

            var result = true;
            if (string.IsNullOrEmpty(entryIP.Text))
            {
                tilIP.HasError = true;
                tilIP.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.IPEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryPort.Text))
            {
                tilPort.HasError = true;
                tilPort.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.PortEmpty;
                result = false;
            }
            else
            {
                // Runs only when the port is non-empty, so IsDigitsOnly never sees null or an
                // empty string. For example, "52773" passes, while "52 773" fails on the space.
                // Only entryPort gets this digit check.
                if (!IsDigitsOnly(entryPort.Text))
                {
                    tilPort.HasError = true;
                    tilPort.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.PortInvalid;
                    result = false;
                }
            }
            if (string.IsNullOrEmpty(entryCSP.Text))
            {
                tilCSP.HasError = true;
                tilCSP.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.CSPEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryIPPrinter.Text))
            {
                tilIPPrinter.HasError = true;
                tilIPPrinter.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.IPEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryPortPrinter.Text))
            {
                tilPortPrinter.HasError = true;
                tilPortPrinter.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.PortEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryPrinterIP.Text))
            {
                tilPrinterIP.HasError = true;
                tilPrinterIP.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.IPEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryPrinterIPBAR.Text))
            {
                tilPrinterIPBAR.HasError = true;
                tilPrinterIPBAR.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.IPEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryCompany.Text))
            {
                tilCompany.HasError = true;
                tilCompany.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.CompanyEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryAddress.Text))
            {
                tilAddress.HasError = true;
                tilAddress.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.AddressEmpty;
                result = false;
            }
            if (string.IsNullOrEmpty(entryCF.Text))
            {
                tilCF.HasError = true;
                tilCF.ErrorText = RestaurantMAUI.Resources.Resx.AppResources.CFEmpty;
                result = false;
            }
            return result;
        }
        catch (Exception ex)
        {
            // Any exception during validation counts as invalid, so the callers do not save.
            return false;
        }
    }

    /// <summary>
    /// Compares each char against the ASCII range '0' to '9', so digits from other scripts, signs
    /// and spaces all fail. An empty string has no chars and returns true.
    /// </summary>
    private bool IsDigitsOnly(string str)
    {
        foreach (char c in str)
        {
            if (c < '0' || c > '9')
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Fills all ten text entries from the preset the user picks. It leaves the switches and the
    /// refresh interval alone, and it does not save.
    /// </summary>
    private async void ImportSettings(object sender, EventArgs e)
    {
        try
        {
            var result = await DisplayActionSheet(RestaurantMAUI.Resources.Resx.AppResources.ChooseCompany, RestaurantMAUI.Resources.Resx.AppResources.Cancel, null, new string[]
            {
                "Sample Venue",
                "Harbor Grill",
                "Demo Office",
                "Demo Office local"
            });
            // Cancel or dismissing the sheet returns a value that matches no branch, so the
            // entries are left unchanged.
            if (result == "Sample Venue")
            {
                entryIP.Text = "192.168.8.";
                entryIPPrinter.Text = "192.168.8.116";
                entryPort.Text = "52773";
                entryPortPrinter.Text = "8055";
                entryCSP.Text = "csp/casan/rest/";
                entryPrinterIP.Text = "192.168.1.100";
                entryPrinterIPBAR.Text = "192.168.1.100";
                entryCompany.Text = "SAMPLE VENUE";
                entryAddress.Text = "Example Street No. 1, Sample City";
                entryCF.Text = "RO00000001";
            }
            else if (result == "Harbor Grill")
            {
                entryIP.Text = "192.168.";
                entryIPPrinter.Text = "192.168.";
                entryPort.Text = "52773";
                entryPortPrinter.Text = "8055";
                entryCSP.Text = "csp/casan/rest/";
                entryPrinterIP.Text = "192.168.1.100";
                entryPrinterIPBAR.Text = "192.168.1.100";
                entryCompany.Text = "Harbor Grill";
                entryAddress.Text = "Example Avenue No. 2, Sample Town";
                entryCF.Text = "RO00000002";
            }
            else if (result == "Demo Office")
            {
                entryIP.Text = "rds.example";
                entryIPPrinter.Text = "rds.example";
                entryPrinterIP.Text = "192.168.1.100";
                entryPrinterIPBAR.Text = "192.168.1.100";
                entryPort.Text = "52773";
                entryPortPrinter.Text = "8055";
                entryCSP.Text = "csp/casam/rest/";
                entryCompany.Text = "DEMO OFFICE";
                entryAddress.Text = "Example Road No. 3";
                entryCF.Text = "RO00000003";
            }
            else if (result == "Demo Office local")
            {
                entryIP.Text = "192.168.13.247";
                entryIPPrinter.Text = "192.168.1.12";
                entryPrinterIP.Text = "192.168.1.100";
                entryPrinterIPBAR.Text = "192.168.1.100";
                entryPort.Text = "52773";
                entryPortPrinter.Text = "8055";
                entryCSP.Text = "csp/casan/rest/";
                entryCompany.Text = "DEMO OFFICE";
                entryAddress.Text = "Example Road No. 3";
                entryCF.Text = "RO00000003";
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Overwrites the printer host entry with the main host text whenever the focus event it is
    /// wired to fires. Anything typed there before is lost.
    /// </summary>
    private void GetBaseIP(object sender, FocusEventArgs e)
    {
        entryIPPrinter.Text = entryIP.Text;
    }

    /// <summary>
    /// Saves only after validation passes; on failure the error texts stay visible and the page
    /// stays open.
    /// </summary>
    private void SaveSettingsClicked(object sender, EventArgs e)
    {
        if (ValidateData())
        {
            SaveData();
        }
    }

    /// <summary>
    /// Writes every control back into the shared settings object, then persists it and leaves the
    /// page. As an async void method, callers cannot await it or see its exceptions; any exception
    /// stops at the catch below.
    /// </summary>
    public async void SaveData()
    {
        try
        {
            if (Constants.Settings == null)
            {
                Constants.Settings = new AppSettings();
            }
            Constants.Settings.IP = entryIP.Text;
            Constants.Settings.Port = entryPort.Text;
            Constants.Settings.IPPrinter = entryIPPrinter.Text;
            Constants.Settings.PortPrinter = entryPortPrinter.Text;
            Constants.Settings.CSP = entryCSP.Text;
            Constants.Settings.PrinterIP = entryPrinterIP.Text;
            Constants.Settings.PrinterIPBAR = entryPrinterIPBAR.Text;
            Constants.Settings.ReturnReceipt = switchReturn.IsToggled;
            Constants.Settings.MaintainConfig = switchMaintain.IsToggled;
            // Built by plain concatenation, with no separators added beyond ":" and "/". For
            // example, IP "host", Port "80" and CSP "api/" give "host:80/api/".
            Constants.Settings.CacheURL = Constants.Settings.IP + ":" + Constants.Settings.Port + "/" + Constants.Settings.CSP;
            Constants.Settings.Company = entryCompany.Text;
            Constants.Settings.Address = entryAddress.Text;
            Constants.Settings.CF = entryCF.Text;
            Constants.Settings.PrintDelete = switchPrint.IsToggled;
            Constants.Settings.MaintainConfigQuantity = switchMaintainQuantity.IsToggled;
            Constants.Settings.MakeSound = switchSound.IsToggled;
            Constants.Settings.PrintComputer = switchPrintIP.IsToggled;
            // The control's value is rounded to whole seconds; an empty control gives 0.
            Constants.Settings.RefreshTimmer = Convert.ToInt32(entryRefresh.Value);
            // Copies the interval into the App-wide field as well, so code reading
            // App.variableTimer sees the new value without reloading settings.
            App.variableTimer = Constants.Settings.RefreshTimmer;
            // The save runs before the page is popped. If the save throws, the page stays open.
            // When the page is already leaving (OnDisappearing), it is no longer on top and is not
            // popped again.
            await App.databaseLocal.SaveAppSettings(Constants.Settings);
            if (Navigation.NavigationStack.LastOrDefault() == this)
                await Navigation.PopAsync();
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Runs whenever the page leaves the screen, including after SaveData's own PopAsync, so a
    /// button save is followed by a second validate-and-save of the same values. SaveData is not
    /// awaited here, so its storage write can still be running after this method returns.
    /// </summary>
    protected override void OnDisappearing()
    {
        if (ValidateData())
        {
            SaveData();
        }
    }
}
