/*
 * Bottom sheet that edits the quantity and course letter (A to D) of one receipt line. The
 * constructor highlights the button for the line's current letter. The course buttons move the
 * highlight and record the chosen number, and the quantity entry is normalized and stepped by the
 * plus and minus buttons. Done writes the letter and icon, recomputes the value, the VAT split and
 * the final value, sends the line to the server, stores it back in both shared receipt lists and
 * recalculates its table.
 */
using RestaurantMAUI.Helpers;
using System;
using System.Globalization;
using System.Linq;
using The49.Maui.BottomSheet;

namespace RestaurantMAUI.UI.Restaurant;

public partial class EditPage : BottomSheet
{
    /// <summary>
    /// The sheet edits the BonData it was given, which is also its BindingContext: the quantity
    /// entry shows its quantity, and Done writes the typed one (with a dot) back into it.
    /// </summary>
    BonData bonData = new BonData();
	/// <summary>
	/// Course number 1 to 4, matching buttons btnFel1 to btnFel4 and letters A to D; it stays 1
	/// when Litera is none of those.
	/// </summary>
	int felSelectat=1;
    public EditPage(BonData dataBon)
	{
		InitializeComponent();
		BindingContext = dataBon;
		bonData = dataBon;
		SetData();
	}
	

	private void SetData()
	{
        // A letter outside A to D leaves every button unhighlighted.
        switch (bonData.Litera)
        {
			case "A":btnFel1.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#1D357C"),Color.FromArgb("#839BE2"));
				btnFel1.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
				felSelectat = 1;
				break;
			case "B":btnFel2.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#1D357C"), Color.FromArgb("#839BE2"));
				btnFel2.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
				felSelectat = 2;
				break;
			case "C": btnFel3.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#1D357C"), Color.FromArgb("#839BE2"));
				btnFel3.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
				felSelectat = 3;
				break;
			case "D": btnFel4.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#1D357C"), Color.FromArgb("#839BE2"));
				btnFel4.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
				felSelectat = 4;
				break;
        }
		
	}

	private void SelecteazaFel(object sender, EventArgs e)
    {
        try
        {
			for (int i = 1; i <= 4; i++)
			{
				// The buttons are looked up by name, so they must be called btnFel1 to btnFel4; a
				// missing one throws and the tapped button stays unhighlighted.
				var btn = (Button)Content.FindByName("btnFel" + i.ToString());
				btn.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
				btn.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#1D357C"), Color.FromArgb("#839BE2"));
			}
			var btnTap = sender as Button;
            btnTap.SetAppThemeColor(Button.BackgroundColorProperty, Color.FromArgb("#1D357C"),Color.FromArgb("#839BE2"));
            btnTap.SetAppThemeColor(Button.TextColorProperty, Color.FromArgb("#ebedf4"), Color.FromArgb("#0b0d14"));
			// ClassId must hold the course number as text; a non-numeric ClassId throws and leaves
			// the previous selection in place.
			felSelectat = int.Parse(btnTap.ClassId);

		}
        catch (Exception)
        {         
        }
    }

    private async void DoneClicked(object sender, EventArgs e)
    {
        try
        {
            // The quantity is parsed with the invariant culture, which is why the entry's commas
            // become dots; a failed parse skips the whole save and keeps the sheet open.
            bonData.Cantitate = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
            int index = Constants.Bon.IndexOf(bonData);
            int index2 = Constants.BonFiltrat.IndexOf(bonData);
            // A number outside 1 to 4 leaves Litera and FelIcon unchanged.
            switch (felSelectat)
            {
                case 1:
                    {
                        bonData.Litera = "A";
                        bonData.FelIcon = "\uF823";
                    }
					break;
                case 2:
					{
						bonData.Litera = "B";
						bonData.FelIcon = "\uF81E";
					}
					break;
                case 3:
					{
						bonData.Litera = "C";
						bonData.FelIcon = "\uF705";
					}
					break;
                case 4:
					{
						bonData.Litera = "D";
						bonData.FelIcon = "\uE32B";
					}
					break;
            }
			// With Pret 12.5 and Cantitate 3, Valoare becomes 37.50.
			bonData.Valoare = Math.Round(bonData.Pret*bonData.Cantitate, 2);
			// ValoareFaraTVA gets the gross amount divided by 1 + rate, and ValoareTVA the gross
			// minus that. With 119.00 at 19%, ValoareFaraTVA is 100.00 and ValoareTVA 19.00.
			bonData.ValoareFaraTVA = Math.Round((bonData.Pret * bonData.Cantitate) / (1+bonData.CotaTVA/100),2);
			bonData.ValoareTVA =Math.Round((bonData.Pret * bonData.Cantitate) - bonData.ValoareFaraTVA,2);
		
			// ValoareDiscount is kept as stored, so the earlier discount amount is subtracted from
			// the new total; a discount of 5 on 37.50 gives 32.50.
			bonData.ValoareFinala =Math.Round(bonData.Valoare - bonData.ValoareDiscount,2);
			// The line goes to the server before the list write-back, so it is sent even if that
			// write-back throws.
			FunctionHelper.SendBonServer(bonData);
			Constants.Bon[index] = bonData;
			Constants.BonFiltrat[index2] = bonData;
			FunctionHelper.RecalculDate(Constants.MeseData.FirstOrDefault(rs => rs.ID == bonData.Masa));
			
		
			await DismissAsync(true);
        }
        catch { }

    }

    private void CantitateChanged(object sender, TextChangedEventArgs e)
    {
		try
		{
			if (string.IsNullOrEmpty(entryCantitate.Text))
			{
				// An empty field becomes "0.001", so the parse in Done and in the step buttons
				// still succeeds.
				entryCantitate.Text = "0.001";
			}
			else
			{
				entryCantitate.Text = entryCantitate.Text.Replace(",", ".");
				// A second dot can only come from the last keystroke, so that character is
				// removed.
				if (entryCantitate.Text.Count(e => e == '.') > 1)
				{
					entryCantitate.Text = entryCantitate.Text[..^1];
				}
			}
		}
		catch { }
	}

    private void MinusQuantity(object sender, EventArgs e)
    {
		try
		{
			double cur = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
			// Only quantities of at least one are lowered, so none goes below 0.
			if (cur >= 1)
			{
                entryCantitate.Text =    (cur-1).ToString();
			}
		}
		catch { }
	}

    private void PlusQuantity(object sender, EventArgs e)
    {
		try
		{
			double cur = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
			// There is no upper limit on the quantity.
			entryCantitate.Text = (cur + 1).ToString();
		}
		catch { }
	}
}
