/*
 * Bottom sheet that shows one bon item's name and quantity beside a searchable table list. The
 * constructor stores the given item, then fills the controls on the main thread; typing in the
 * search box reapplies a filter, and the quantity entry is kept in dot-decimal form for the plus
 * and minus buttons.
 */
using RestaurantMAUI.Helpers;
using Syncfusion.Maui.ListView;
using System.Globalization;
using The49.Maui.BottomSheet;

namespace RestaurantMAUI.UI.Restaurant;

public partial class MovePage : BottomSheet
{
	BonData bonData = new BonData();
	public MovePage(BonData dataBon)
	{
		InitializeComponent();
		bonData = dataBon;
		LoadData();
	}

	async void LoadData()
	{
		await MainThread.InvokeOnMainThreadAsync(() =>
		{
			// Lowering first matters because ToTitleCase leaves all-caps words alone, so "APA
			// PLATA" becomes "Apa Plata".
			lblItemName.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(bonData.Explicatii.ToLower());
			entryCantitate.Text = bonData.Cantitate.ToString();
            listViewData.ItemsSource = Constants.MeseData;
        });
	}

	private void MeseTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
	{

	}

	private void SearchText(object sender, TextChangedEventArgs e)
	{
		try
		{
			if (listViewData.DataSource != null)
			{
				// Refreshing re-runs FilterData on every table with the current search text.
				listViewData.DataSource.Filter = FilterData;
				listViewData.DataSource.RefreshFilter();
			}

		}
		catch { }
	}

	private bool FilterData(object obj)
	{
		if (entrySearch.Text == null)
		{
			return true;
		}
		else
		{
			var b = obj as MeseData;
			// A table matches when its ID, Denumire or Cod contains the text, ignoring case.
			if (b.ID.ToString().ToLower().Contains(entrySearch.Text.ToLower()) || b.Denumire.ToLower().Contains(entrySearch.Text.ToLower()) || b.Cod.ToLower().Contains(entrySearch.Text.ToLower()))
			{
				return true;
			}

		}
		return false;
	}

	private void ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
	{
		if (entrySearch.IsFocused)
			entrySearch.Unfocus();
	}

    private void CantitateChanged(object sender, TextChangedEventArgs e)
    {
        try
        {
            if (string.IsNullOrEmpty(entryCantitate.Text))
                entryCantitate.Text = "0.001";
            else
            {
                // Commas become dots so invariant parsing below accepts them, e.g. "1,5" becomes
                // "1.5".
                entryCantitate.Text = entryCantitate.Text.Replace(",", ".");

                if (entryCantitate.Text.Count(rs => rs == '.') > 1)
                    entryCantitate.Text = entryCantitate.Text[..^1];
            }
        }
        catch
        {
        }
    }


    private void MinusQuantity(object sender, EventArgs e)
    {
        try
        {
            // Unparseable text is swallowed and the quantity stays as it was.
            var b = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);
            // Only quantities of at least one are lowered, by a whole unit, so none goes below 0.
            if (b >= 1)
            {
                entryCantitate.Text = (b - 1).ToString();
            }
        }
        catch
        {

        }
    }

    private void PlusQuantity(object sender, EventArgs e)
    {
        try
        {
            var b = double.Parse(entryCantitate.Text, CultureInfo.InvariantCulture);

            entryCantitate.Text = (b + 1).ToString();
        }
        catch
        {

        }
    }
}
