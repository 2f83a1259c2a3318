/*
 * Shows a bottom sheet for adding or editing a tip line on the bill held in Constants.BonFiltrat.
 * SetData shows the bill total and loads any existing tip line into dataBacsis and the amount
 * entry. The percent buttons and manual edits change dataBacsis.Valoare and the shown total.
 * DoneClicked fills in the line's fields, puts it into Constants.Bon and Constants.BonFiltrat by
 * GUID, sends it, recalculates the table and closes the sheet.
 */
using The49.Maui.BottomSheet;
using RestaurantMAUI.Helpers;
using RestaurantMAUI.Resources.Resx;
using RestSharp;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Inputs;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Graphics;
using RestaurantMAUI.UI.Restaurant;
using Xe.AcrylicView;

namespace RestaurantMAUI.UI.Restaurant;
public partial class BacsisPage : BottomSheet
{
    /// <summary>
    /// Starts as a new line but becomes the bill's own tip object when one exists, so edits change
    /// the listed line; SumaFaraBacsis excludes it by reference.
    /// </summary>
    private BonData dataBacsis = new BonData();

    public BacsisPage()
    {
        InitializeComponent();

        SetData();
    }

    public void SetData()
    {
        // This first total includes any existing tip and is shown with two decimals; later updates
        // use plain ToString().
        lblTotal.Text = AppResources.TotalAmount + " " + Constants.BonFiltrat.Sum(rs => rs.Valoare).ToString("0.00") + " lei";

        // The match is case-sensitive and only the first matching line is taken.
        var bacsis = Constants.BonFiltrat.Where(rs => rs.Cod.Contains("bacsis")).FirstOrDefault();
        if (bacsis != null)
        {
            dataBacsis = bacsis;
            entryNumerar.Value = bacsis.Valoare;
        }

    }

    // The bill's sum without the tip line being edited, which tips are counted from.
    private double SumaFaraBacsis() => Constants.BonFiltrat.Where(rs => rs != dataBacsis).Sum(rs => rs.Valoare);

    private void ProcentClicked(object sender, EventArgs e)
    {
        var btn = (Button)sender;
        try
        {
            double total = 0;
            // The button text picks the rate; any other text leaves total at 0, which clears the
            // tip.
            switch (btn.Text)
            {
                case "5%":
                    {
                        total = SumaFaraBacsis() * 0.05;
                        break;
                    }
                case "10%":
                    {
                        total = SumaFaraBacsis() * 0.10;
                        break;
                    }
                case "15%":
                    {
                        total = SumaFaraBacsis() * 0.15;
                        break;
                    }
            }
            entryNumerar.Value = total;
            dataBacsis.Valoare = total;
            // Example: a 200 lei bill with 10% gives 220; a tip already on the bill is not counted.
            var c = SumaFaraBacsis() + total;
            lblTotal.Text = AppResources.TotalAmount + " " + c.ToString() + " lei";
        }
        catch { }
    }

    private async void DoneClicked(object sender, EventArgs e)
    {
        try
        {
            // A GUID is set only once, so a later Done finds this line in Constants.Bon and
            // replaces it instead of adding a copy.
            if (string.IsNullOrEmpty(dataBacsis.GUID))
            {
                dataBacsis.GUID = Guid.NewGuid().ToString();
            }

            // Tip as a percent of the bill sum without the tip line. A zero-sum bill makes this
            // divide by zero and give Infinity or NaN.
            var procent = (dataBacsis.Valoare * 100) / SumaFaraBacsis();
            dataBacsis.Cod = "bacsis";
            dataBacsis.Explicatii = "Bacsis " + Math.Round(dataBacsis.Valoare, 2) + " lei - procent " + Math.Round(procent, 2) + "%";
            dataBacsis.Pret = dataBacsis.Valoare;
            dataBacsis.ValoareFinala = dataBacsis.Valoare;
            dataBacsis.Cantitate = 1;
            // The table comes from the first bill line; an empty bill throws here and the catch
            // leaves the sheet open.
            dataBacsis.Masa = Constants.BonFiltrat.FirstOrDefault().Masa;
            dataBacsis.CotaTVA = 0;
            dataBacsis.Litera = "A";
            dataBacsis.FelIcon = "\uF51E";
            dataBacsis.Persoana = Constants.Utilizator.ID;
            dataBacsis.IdOperator = Constants.Utilizator.ID;
            var exists = Constants.Bon.Where(rs => rs.GUID == dataBacsis.GUID).FirstOrDefault();
            if (exists != null)
            {
                // Swaps the stored line at its position in each list so the bill keeps its order.
                Constants.Bon[Constants.Bon.IndexOf(exists)] = dataBacsis;
                Constants.BonFiltrat[Constants.BonFiltrat.IndexOf(exists)] = dataBacsis;
            }
            else
            {
                Constants.Bon.Add(dataBacsis);
                Constants.BonFiltrat.Add(dataBacsis);
            }

            FunctionHelper.SendBonServer(dataBacsis);

            // Recalculates only after the lists hold the updated tip line, using the table whose
            // ID matches the line's Masa.
            FunctionHelper.RecalculDate(Constants.MeseData.Where(rs => rs.ID == dataBacsis.Masa).FirstOrDefault());

            await DismissAsync(true);

        }
        catch (Exception)
        {
        }
    }
    private void ChangeBacsis(object sender, NumericEntryValueChangedEventArgs e)
    {
        try
        {
            double b = 0;
            // If parsing fails, b stays 0 and the tip becomes zero.
            double.TryParse(entryNumerar.Value.ToString(), out b);
            dataBacsis.Valoare = b;
            var d = SumaFaraBacsis() + b;
            lblTotal.Text = AppResources.TotalAmount + " " + d.ToString() + " lei";
        }
        catch { }
    }
}
