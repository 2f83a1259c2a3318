/*
 * Bottom sheet that edits the percentage and fixed-amount discount of one receipt line (BonData)
 * given by the caller. The constructor fills the labels and entries from that line. The
 * text-change methods turn commas into dots, keep only one of the two discounts above zero, and
 * preview the discounted price, while the plus and minus buttons step each entry by one. Done
 * recomputes the line's totals, writes the line back into both shared receipt lists, sends it to
 * the server and recalculates its table.
 */
using RestaurantMAUI.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using The49.Maui.BottomSheet;

namespace RestaurantMAUI.UI.Restaurant;

public partial class DiscountPage : BottomSheet
{
    BonData bonData = new BonData();
    public DiscountPage(BonData dataBon)
    {
        InitializeComponent();
        // The line being edited is the one passed in, so every later change lands on it.
        bonData = dataBon;
        LoadData();

    }

    private async void LoadData()
    {
        await MainThread.InvokeOnMainThreadAsync(() =>
        {
            // The name is lowercased first because ToTitleCase leaves words that are entirely
            // uppercase unchanged.
            lblItemName.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase((bonData.Explicatii.ToLower()));
            lblPrice.Text = bonData.Valoare.ToString("0.00") + " lei";
            entryProcent.Text = bonData.Discount.ToString();
            entryFix.Text = bonData.DiscountVal.ToString();

        });
    }

    private async void DoneClicked(object sender, EventArgs e)
    {
        try
        {
            // Valoare is rebuilt from quantity times unit price, so the percentage applies to the
            // full undiscounted amount.
            bonData.Valoare = bonData.Cantitate * bonData.Pret;
            if ((entryProcent.Text.ToString() != null)||(entryFix.Text.ToString()!=null))
            {
                // A blank or unparsable entry leaves its value at 0, because TryParse writes 0
                // when it fails.
                double val = 0, val2 = 0;
                if (!string.IsNullOrEmpty(entryProcent.Text.ToString()))
                {
                    double.TryParse(entryProcent.Text.ToString().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
                }
                if (!string.IsNullOrEmpty(entryFix.Text.ToString()))
                {
                    double.TryParse(entryFix.Text.ToString().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out val2);
                }
                int index = Constants.Bon.IndexOf(bonData);
                int index2 = Constants.BonFiltrat.IndexOf(bonData);
                bonData.Discount = val;
                bonData.DiscountVal = val2;
                // Both discounts add up: with Valoare 50, 10% and 3 fixed, proc is 5,
                // ValoareDiscount is 8 and ValoareFinala is 42.
                double proc = bonData.Valoare * (val / 100);
                bonData.ValoareDiscount = val2 + proc;
                bonData.ValoareFinala = bonData.Valoare - bonData.ValoareDiscount;
                // If the line is missing from a list, IndexOf gives -1, this assignment throws,
                // and the empty catch keeps the sheet open.
                Constants.Bon[index] = bonData;
                Constants.BonFiltrat[index2] = bonData;
                FunctionHelper.SendBonServer(bonData);
                // Recalculates the table whose ID matches the line's Masa, or passes null if no
                // table matches.
                FunctionHelper.RecalculDate(Constants.MeseData.FirstOrDefault(rs => rs.ID == bonData.Masa));
            }

			await DismissAsync(true);
		}
		catch (Exception)
        {
        }
    }

    private void ProcentTextChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(entryProcent.Text))
            {
                // An empty field becomes "0.001" rather than staying blank, so the parse below
                // still succeeds.
                entryProcent.Text = "0.001";
            }
            else
            {
                entryProcent.Text = entryProcent.Text.Replace(",", ".");
                // Two dots can only come from the last keystroke, so dropping the last character
                // turns "1.5." back into "1.5".
                if (entryProcent.Text.Count(e => e == '.') > 1)
                {
                    entryProcent.Text = entryProcent.Text[..^1];
                }
            }
            // Text set inside this handler is applied after it returns, so the text read here can
            // still hold the comma.
            double cur = double.Parse(entryProcent.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            if (cur > 100)
            {
                entryProcent.Text = "100";
                cur = 100;
            }
            // A percentage above zero clears the fixed discount, so only one kind is ever
            // previewed.
            if (cur > 0)
            {
              entryFix.Text = "0";
            }
            // Preview only: with Valoare 50 and 10, the label shows 45.00 lei; nothing is stored
            // until Done.
            double proc = bonData.Valoare * (cur / 100);
            proc =  bonData.Valoare - proc;
            lblPrice.Text = proc.ToString("0.00") + " lei";
        }
        catch { }

    }

    private void MinusProcent(object sender, EventArgs e)
    {
        try
        {
            // Text that does not parse throws, and the catch leaves the entry as it was.
            double cur = double.Parse(entryProcent.Text, CultureInfo.InvariantCulture);
            if (cur > 0)
            {
                entryProcent.Text = (cur - 1).ToString();
            }
        }
        catch { }
    }

    private void PlusProcent(object sender, EventArgs e)
    {
		try
		{
			double cur = double.Parse(entryProcent.Text, CultureInfo.InvariantCulture);
			if (cur < 100)
			{
				entryProcent.Text = (cur + 1).ToString();
			}
		}
		catch { }
	}

    private void FixTextChanged(object sender, TextChangedEventArgs e)
    {
		try
		{
			if (string.IsNullOrEmpty(entryFix.Text))
			{
				entryFix.Text = "0.001";
			}
			else
			{
				entryFix.Text = entryFix.Text.Replace(",", ".");
				if (entryFix.Text.Count(e => e == '.') > 1)
				{
					entryFix.Text = entryFix.Text[..^1];
				}
			}
			// A fixed discount above zero clears the percentage, then anything above Valoare is
			// capped to it.
			double cur = double.Parse(entryFix.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            if (cur> 0)
            {
                entryProcent.Text = "0";
			}
			if (cur > bonData.Valoare)
			{
				entryFix.Text = bonData.Valoare.ToString();
				cur = bonData.Valoare;
			}
            // With Valoare 50 and a fixed discount of 8, the label shows 42.00 lei.
            double proc = bonData.Valoare - cur;
            lblPrice.Text = proc.ToString("0.00") + " lei";

		}
		catch { }
	}

    private void MinusFix(object sender, EventArgs e)
    {
		try
		{
			double cur = double.Parse(entryFix.Text, CultureInfo.InvariantCulture);
			if (cur > 0)
			{
				entryFix.Text = (cur - 1).ToString();
			}
		}
		catch { }
	}

    private void PlusFix(object sender, EventArgs e)
    {
		try
		{
			double cur = double.Parse(entryFix.Text, CultureInfo.InvariantCulture);
			// Stops stepping once the amount reaches the line value, so the fixed discount never
			// passes it.
			if (cur < bonData.Valoare)
			{
				entryFix.Text = (cur + 1).ToString();
			}
		}
		catch { }
	}
}
