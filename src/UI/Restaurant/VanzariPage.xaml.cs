/*
 * Shows and manages the order lines of one restaurant table: the constructor stores the table in
 * the shared Constants.MasaSelectata, and every handler reads that table's lines from the shared
 * Constants.Bon list. LoadData copies the matching lines into Constants.BonFiltrat, which the list
 * view displays. Search, drag between letter groups, swipe-to-delete and swipe-to-discount all act
 * on those lines. The swipe handlers store the touched line in swipedData, which the delete and
 * discount buttons read afterwards. Two print paths build ESC/POS text: a customer bill with
 * totals and tip suggestions, and bar and kitchen tickets that mark printed lines as sent.
 */
using Syncfusion.Maui.ListView;
using RestaurantMAUI.Helpers;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using RestaurantMAUI.Resources.Resx;
using Microsoft.Maui.Controls;

namespace RestaurantMAUI.UI.Restaurant;

public partial class VanzariPage : ContentPage
{
	/// <summary>
	/// Line last touched by a swipe, shared by the swipe handlers and the delete and discount
	/// buttons; it is reset to a blank BonData when a swipe starts and when the swiped item cannot
	/// be cast.
	/// </summary>
	BonData swipedData = new BonData();
    /// <summary>
    /// The table must be stored in Constants.MasaSelectata before LoadData, because LoadData
    /// filters lines by its ID and the title uses its Denumire. LoadData is not awaited here.
    /// </summary>
    public VanzariPage(Helpers.MeseData masaSElectata)
	{
		InitializeComponent();
		Constants.MasaSelectata = masaSElectata;
		LoadData();
		this.Title = AppResources.Bill + " - " + Constants.MasaSelectata.Denumire;
    }


	/// <summary>
	/// Builds a fresh collection and binds it to the list before filling it, so each Add reaches
	/// the view through collection notifications. Any exception is shown as an alert with its
	/// message and stack trace.
	/// </summary>
	public async void LoadData()
	{
		try
		{
			await Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
			{
				Constants.BonFiltrat = new System.Collections.ObjectModel.ObservableCollection<BonData>();
				listView.ItemsSource = Constants.BonFiltrat;
				// ToList takes a snapshot of this table's lines before the loop adds them one by
				// one.
				foreach (var t in Constants.Bon.Where(rs => rs.Masa == Constants.MasaSelectata.ID).ToList())
				{
					Constants.BonFiltrat.Add(t);
				}

			});
		}
		catch(Exception ex)
		{
			await DisplayAlert(ex.Message, ex.StackTrace, "ok");
		}
	}

	/// <summary>
	/// Opens the article picker for the same table; the selected table stays in
	/// Constants.MasaSelectata.
	/// </summary>
	async void SearchItems(object sender, EventArgs e)
	{
		await this.Navigation.PushAsync(new ArticolePage(Constants.MasaSelectata));
	}

	/// <summary>
	/// The line comes from the BindingContext of the tapped row button. Tip lines are recognised by
	/// "bacsis" anywhere in Cod, ignoring case. Any exception, including a failed cast, is ignored
	/// and nothing is shown.
	/// </summary>
	async void EditFast(object sender, EventArgs e)
	{
		try
		{
			BonData bon = (BonData)((Button)sender).BindingContext;
			if (bon.Cod.ToLower().Contains("bacsis"))
			{
				// For a tip line the editor is not opened.
				return;
			}
			await new EditPage(bon).ShowAsync(Window, true);
		}
		catch
		{

		}
	}

	/// <summary>
	/// The tip dialog opens only when Constants.FiltratMeseData has at least one entry; otherwise
	/// an info alert is shown instead.
	/// </summary>
	async void CreateTips(object sender, EventArgs e)
	{
		if (Constants.FiltratMeseData.Count > 0)
			await new BacsisPage().ShowAsync(Window, true);
		else
			await this.DisplayAlert(AppResources.Info, AppResources.NoTipsCanBeAdded, "Ok");
	}

	/// <summary>
	/// Prints the customer bill for this table on the printer chosen by second argument 1. The
	/// spinner runs from start to finish and is also turned off when an exception is caught.
	/// </summary>
	async void NotaPlataPrint(object sender, EventArgs e)
	{
		try
		{
			loadingData.IsRunning = true;

			string cmd = Convert.ToString((char)27); // Comanda escape
			// ESC ! selects the print mode and ESC M selects the font, as in the ESC/POS standard.
			// The company name uses the first mode and the address the second.
			string message = cmd + "!" + Convert.ToString((char)18) + cmd + "M" + Convert.ToString('7') + cmd + "a" + Convert.ToString('1') + Constants.Settings.Company + "\n"; //ESC/POS - Alignment CENTER
			message += cmd + "!" + Convert.ToString((char)1) + cmd + "M" + Convert.ToString('0') + cmd + "a" + Convert.ToString('1') + Constants.Settings.Address + "\n";
			message += "CF: " + Constants.Settings.CF + "\n\n";
			message += "Nota de plata\n";
			message += DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "\n\n";
			message += cmd + "a" + Convert.ToString('0'); //ESC/POS - Alignment LEFT
			message += "Masa: " + Constants.MasaSelectata.Denumire + "\n";
			message += "Ospatar: " + Constants.Utilizator.Nume + "\n";
			message += "Cantitate           Produs               Valoare\n";
			message += "------------------------------------------------\n";
			// Only lines of this table that are not deleted (Sters false) and have Antet 0 are
			// billed, ordered by Litera.
			var vanzariTipar = Constants.Bon.Where(rs => rs.Masa == Constants.MasaSelectata.ID && rs.Sters == false && rs.Antet == 0).OrderBy(rs => rs.Litera).ToList();
			// Three running sums: plata totals ValoareFinala, discount totals ValoareDiscount and
			// subtotal totals Valoare.
			double plata = 0;
			double discount = 0;
			double subtotal = 0;
			bool bacsis = false;
			foreach (BonData vanzare in vanzariTipar)
			{
				// The name is cut before the first "/" and trimmed below; "Pizza / large" and
				// "Pizza/large" both give "Pizza". When "/" is at position 0, or absent, pozCratima
				// is at most 0 and the full text is kept.
				var pozCratima = vanzare.Explicatii.IndexOf("/");
				string numeProdus = vanzare.Explicatii;
				if (pozCratima > 0)
				{
					numeProdus = numeProdus.Substring(0, pozCratima);
				}
				message += cmd + "a" + Convert.ToString('0'); //ESC/POS - Alignment LEFT
				// Each row pairs "quantity x name" with Valoare formatted by N2, which follows the
				// current culture; for example 12.5 prints as "12.50" in an en-US culture.
				message += FunctionHelper.ReturnTextRightfull(vanzare.Cantitate.ToString() + " x " + numeProdus.Trim(), string.Format("{0:N2}", vanzare.Valoare), false) + "\n";
				if (vanzare.ValoareDiscount > 0)
				{
					// A discount row is added only under lines whose ValoareDiscount is above
					// zero.
					message += cmd + "a" + '2' + FunctionHelper.ReturnTextRightfull("REDUCERE: ", string.Format("{0:N2}", vanzare.ValoareDiscount), false) + "\n";
				}
				plata = plata + vanzare.ValoareFinala;
				discount = discount + vanzare.ValoareDiscount;
				subtotal = subtotal + vanzare.Valoare;
				// A single line whose Cod contains "bacsis" (any case) is enough to drop the whole
				// tip section below.
				if (vanzare.Cod.ToLower().Contains("bacsis"))
					bacsis = true;
			}
			// Only the total is rounded to two decimals; subtotal and discount are rounded only
			// for display through N2.
			plata = Math.Round(plata, 2);
			message += "------------------------------------------------\n";
			// The subtotal and discount rows appear only when at least one line carried a
			// discount.
			if (discount > 0)
			{
				message += cmd + "!" + (char)14 + cmd + "a" + Convert.ToString('7') + FunctionHelper.ReturnTextRightfull("Subtotal:", string.Format("{0:N2}", subtotal), false) + cmd + "!" + Convert.ToString((char)1) + cmd + "M" + '0' + "\n";
				message += cmd + "!" + (char)14 + cmd + "a" + Convert.ToString('7') + FunctionHelper.ReturnTextRightfull("Reducere:", string.Format("{0:N2}", discount), false) + cmd + "!" + Convert.ToString((char)1) + cmd + "M" + '0' + "\n";
			}
			message += cmd + "!" + Convert.ToString((char)18) + cmd + "a" + '7' + FunctionHelper.ReturnTextRightfull("TOTAL:", string.Format("{0:N2}", plata), false) + cmd + "!" + Convert.ToString((char)1) + cmd + "M" + Convert.ToString((char)25) + "\n\n";
			if (bacsis == false)
			{
				message += cmd + "!" + Convert.ToString((char)14);
				message += cmd + "a" + Convert.ToString('1') + "TIPS NOT INCLUDED!\n";
				message += "BACSISUL NU ESTE INCLUS!\n";
				message += cmd + "!" + Convert.ToString((char)10);
				message += cmd + "a" + Convert.ToString('1') + "Recomanded aditional service charge.\n";
				message += "Taxa aditionala recomandata pentru servicii.\n\n";
				message += cmd + "a" + Convert.ToString((char)14) + cmd + "a" + Convert.ToString('1') + "Bacsis\n";
				// Each suggestion adds the percentage and rounds to a whole number with
				// Math.Round's default to-even rule. For a total of 47.30: 5% gives 49.665,
				// printed as 50; 10% gives 52.03, printed as 52; 15% gives 54.395, printed as 54.
				message += FunctionHelper.ReturnTextRightfull("[ 5%  -> " + string.Format("{0:N2}", plata) + "lei", " " + Math.Round(plata + (plata * 0.05)).ToString() + "lei ] [   ]", true) + "\n";
				message += FunctionHelper.ReturnTextRightfull("[10%  -> " + string.Format("{0:N2}", plata) + "lei", " " + Math.Round(plata + (plata * 0.10)).ToString() + "lei ] [   ]", true) + "\n";
				message += FunctionHelper.ReturnTextRightfull("[15%  -> " + string.Format("{0:N2}", plata) + "lei", " " + Math.Round(plata + (plata * 0.15)).ToString() + "lei ] [   ]", true) + "\n\n";
				message += FunctionHelper.ReturnTextRightfull("Alta Suma [", "] lei", false) + "\n";
			}
			message += cmd + "a" + Convert.ToString('1') + "Va multumim!\n";
			message += cmd + "a" + Convert.ToString('1') + "Powered by Example Soft\n";
			message += cmd + "a" + Convert.ToString('1') + "www.vendor.example\n";
			message += "\n\n\n\n\n\n\n"; //ESC/POS - Line feed
			// The result of SendToPrinte is not checked here; the spinner stops once the call
			// returns.
			await FunctionHelper.SendToPrinte(message, 1);

			loadingData.IsRunning = false;
		}
		catch (Exception ex)
		{
			loadingData.IsRunning = false;
			await DisplayAlert(AppResources.Error, ex.Message + ex.StackTrace, "Ok");
		}
	}
	/// <summary>
	/// Asks whether to print all lines or only those not yet sent. The table's lines are then split
	/// by EstePreparat: false lines go on a bar ticket (printer argument 1) and true lines on a
	/// kitchen ticket (printer argument 0). The spinner starts before the choice sheet opens.
	/// </summary>
	async void SendToPrinter(object sender, EventArgs e)
	{
		try
		{
			loadingData.IsRunning = true;
			string answer = await DisplayActionSheet(AppResources.Print, AppResources.Cancel, null, new string[] { AppResources.PrintAll, AppResources.PrintNotSend });
			// Both lists use the bill's filter (this table, not deleted, Antet 0), sorted by
			// Litera so each letter group is contiguous.
			List<BonData> vanzariTipar = Constants.Bon.Where(rs => rs.EstePreparat == false && rs.Masa == Constants.MasaSelectata.ID && rs.Sters == false && rs.Antet == 0).OrderBy(rs => rs.Litera).ToList();
			List<BonData> listBucatarie = Constants.Bon.Where(rs => rs.EstePreparat == true && rs.Masa == Constants.MasaSelectata.ID && rs.Sters == false && rs.Antet == 0).OrderBy(rs => rs.Litera).ToList();

			// Cancel, or dismissing the sheet, matches neither option, so the spinner stops and
			// nothing prints.
			if (answer == AppResources.PrintNotSend)
			{
				vanzariTipar = vanzariTipar.Where(rs => rs.IsDiscount != 5).ToList();
				listBucatarie = listBucatarie.Where(rs => rs.IsDiscount != 5).ToList();
			}
			else if (answer != AppResources.PrintAll)
			{
				loadingData.IsRunning = false;
				return;
			}

			if (vanzariTipar.Count() > 0)
			{
				string cmd = Convert.ToString((char)27); // Comanda escape
				string message = cmd + "a" + Convert.ToString('1') + Constants.Settings.Company + "\n"; //ESC/POS - Alignment CENTER
				message += cmd + "a" + Convert.ToString('1') + Constants.Settings.Address + "\n";
				message += cmd + "a" + Convert.ToString('1') + "CF: " + Constants.Settings.CF + "\n";
				message += cmd + "a" + Convert.ToString('1') + AppResources.BarOrder + "\n";
				message += cmd + "a" + Convert.ToString('0'); //ESC/POS - Alignment LEFT
				message += AppResources.Table + ": " + Constants.MasaSelectata.Denumire + "\n";
				message += AppResources.Waiter + ": " + Constants.Utilizator.Nume + "\n";
				message += "------------------------------\n";
				// ll holds the current Litera. A separator is printed whenever it changes; for
				// letters A, A, B, a rule appears between the second A and the B.
				string ll = vanzariTipar.FirstOrDefault().Litera;
				foreach (BonData vanzare in vanzariTipar)
				{
					if (ll != vanzare.Litera)
					{
						message += "------------------------------\n";
						ll = vanzare.Litera;
					}
					// The ticket is 30 dashes wide, so longer names are cut to their first 30
					// characters. Quantity is printed with N2, so 2 appears as "2.00".
					if (vanzare.Explicatii.Length > 30)
					{
						message += FunctionHelper.ReturnTextRightfull(vanzare.Litera + "  " + vanzare.Explicatii.Substring(0, 30), string.Format("{0:N2}", vanzare.Cantitate), false) + "\n";
					}
					else
					{
						message += FunctionHelper.ReturnTextRightfull(vanzare.Litera + "  " + vanzare.Explicatii, string.Format("{0:N2}", vanzare.Cantitate), false) + "\n";
					}
				}
				message += "------------------------------\n";
				message += DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
				message += "\n\n\n\n\n\n\n"; //ESC/POS - Line feed
				// IsDiscount = 5 marks a line as already sent to bar or kitchen; the "not sent"
				// option filters on this value, so printing the same lines twice with that option
				// skips them. The mark is set and pushed to the server only once the printer took
				// the ticket, so after a printer failure the lines are still "not sent".
				if (await FunctionHelper.SendToPrinte(message, 1))
					foreach (BonData vanzare in vanzariTipar)
					{
						vanzare.IsDiscount = 5;
						FunctionHelper.SendBonServer(vanzare);
					}
			}
			// The kitchen ticket is built even when the bar ticket failed, with the same layout
			// but the KitchenOrder header and printer argument 0.
			if (listBucatarie.Count() > 0)
			{
				string cmd = Convert.ToString((char)27); // Comanda escape
				string message = cmd + "a" + Convert.ToString('1') + Constants.Settings.Company + "\n"; //ESC/POS - Alignment CENTER
				message += cmd + "a" + Convert.ToString('1') + Constants.Settings.Address + "\n";
				message += cmd + "a" + Convert.ToString('1') + "CF: " + Constants.Settings.CF + "\n";
				message += cmd + "a" + Convert.ToString('1') + AppResources.KitchenOrder + "\n";
				message += cmd + "a" + Convert.ToString('0'); //ESC/POS - Alignment LEFT
				message += AppResources.Table + ": " + Constants.MasaSelectata.Denumire + "\n";
				message += AppResources.Waiter + ": " + Constants.Utilizator.Nume + "\n";
				message += "------------------------------\n";
				string ll = listBucatarie.FirstOrDefault().Litera;
				foreach (BonData vanzare in listBucatarie)
				{
					if (ll != vanzare.Litera)
					{
						message += "------------------------------\n";
						ll = vanzare.Litera;
					}
					if (vanzare.Explicatii.Length > 30)
					{
						message += FunctionHelper.ReturnTextRightfull(vanzare.Litera + "  " + vanzare.Explicatii.Substring(0, 30), string.Format("{0:N2}", vanzare.Cantitate), false) + "\n";
					}
					else
					{
						message += FunctionHelper.ReturnTextRightfull(vanzare.Litera + "  " + vanzare.Explicatii, string.Format("{0:N2}", vanzare.Cantitate), false) + "\n";
					}
				}
				message += "------------------------------\n";
				message += DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
				message += "\n\n\n\n\n\n\n"; //ESC/POS - Line feed
				if (await FunctionHelper.SendToPrinte(message, 0))
					foreach (BonData vanzare in listBucatarie)
					{
						vanzare.IsDiscount = 5;
						FunctionHelper.SendBonServer(vanzare);
					}
				loadingData.IsRunning = false;
			}
			loadingData.IsRunning = false;

		}
		catch (Exception ex)
		{
			await DisplayAlert(AppResources.Error, ex.Message + ex.StackTrace, "Ok");
			loadingData.IsRunning = false;
		}

	}

	async void OpenCategory(object sender, EventArgs e)
	{
		await this.Navigation.PushAsync(new Restaurant.CategoriPage(Constants.MasaSelectata));
	}

	/// <summary>
	/// Clears the previously swiped line at the start of every swipe.
	/// </summary>
	void SwipeStartedList(object sender, SwipeStartingEventArgs e)
	{
        swipedData = new BonData();
	}

	void SwipeEndedList(object sender, Syncfusion.Maui.ListView.SwipeEndedEventArgs e)
	{
		try
		{
            // If DataItem is not a BonData, the cast throws and the catch stores a blank line.
            swipedData = (BonData)e.DataItem;
		}
		catch
		{
            swipedData = new BonData();
		}
	}

	/// <summary>
	/// After confirmation, the sale is deleted on the server first. It is then removed from both
	/// the full and the filtered lists, and the table's totals are recalculated. If the server call
	/// throws, the catch ignores it and the local lists stay unchanged.
	/// </summary>
	async void DeleteClicked(object sender, EventArgs e)
	{
		try
		{
			if (await DisplayAlert(AppResources.YouSure, AppResources.YouSureDelete + " " + swipedData.Explicatii + "?", AppResources.Yes, AppResources.No))
			{
                // The table is looked up before removal, by the line's own Masa; FirstOrDefault
                // gives null when no table matches, and that value is passed on as is.
                RestaurantMAUI.Helpers.MeseData masaRecalcul = RestaurantMAUI.Helpers.Constants.MeseData.FirstOrDefault(rs => rs.ID == swipedData.Masa);
                await RestaurantMAUI.Helpers.RestAPI.StergeVanzare(swipedData);
                RestaurantMAUI.Helpers.Constants.Bon.Remove(swipedData);
                RestaurantMAUI.Helpers.Constants.BonFiltrat.Remove(swipedData);
                RestaurantMAUI.Helpers.FunctionHelper.RecalculDate(masaRecalcul);
                if (Constants.Settings.PrintDelete)
                {
                    string cmd = Convert.ToString((char)27); // Comanda escape
                    string message = cmd + "a" + Convert.ToString('1') + Constants.Settings.Company + "\n"; //ESC/POS - Alignment CENTER
                    message += cmd + "a" + Convert.ToString('1') + Constants.Settings.Address + "\n";
                    message += cmd + "a" + Convert.ToString('1') + "CF: " + Constants.Settings.CF + "\n";
                    message += cmd + "a" + Convert.ToString('1') + AppResources.BarOrder + "\n";
                    message += cmd + "a" + Convert.ToString('0'); //ESC/POS - Alignment LEFT
                    message += AppResources.Table + ": " + Constants.MasaSelectata.Denumire + "\n";
                    message += AppResources.Waiter + ": " + Constants.Utilizator.Nume + "\n";
                    message += "------------------------------\n";
                    // With PrintDelete set, a cancellation ticket shows the quantity negated, so 2
                    // prints as "-2". It is sent to the same printer argument that SendToPrinter
                    // uses for that EstePreparat value.
                    message += FunctionHelper.ReturnTextRightfull(swipedData.Explicatii, (-1 * swipedData.Cantitate).ToString(), false) + "\n";
                    message += "------------------------------\n";
                    message += DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                    message += "\n\n\n\n\n\n\n"; //ESC/POS - Line feed
                    if (swipedData.EstePreparat)
                        await FunctionHelper.SendToPrinte(message, 0);
                    else
                        await FunctionHelper.SendToPrinte(message, 1);
                }
			}
		}
		catch (Exception ex)
		{
		}
	}

	/// <summary>
	/// Opens the discount editor for the last swiped line; any exception is ignored.
	/// </summary>
	async void DiscountClicked(object sender, EventArgs e)
	{
		try
		{
            await new DiscountPage(swipedData).ShowAsync(Window, true);
		}
		catch
		{

		}
	}

	/// <summary>
	/// Only shows a long toast with font size 14; no line is moved.
	/// </summary>
	async void MoveClicked(object sender, EventArgs e)
	{
        await Toast.Make("Momentan indisponibil.", ToastDuration.Long, 14).Show(new CancellationTokenSource().Token);
    }

	/// <summary>
	/// The page below this one is read at index Count - 2 of the navigation stack, so a confirmed
	/// reset needs at least one page under this page.
	/// </summary>
	async void RefreshClicked(object sender, EventArgs e)
	{
			// On confirmation the page below this one is removed and this page is popped, so the
			// user returns two levels without a second animation.
			// Local data is cleared only after navigation, and LoadAllData runs whether or not the
			// user confirmed.
			if (await DisplayAlert(AppResources.Reset, AppResources.ResetData, AppResources.Yes, AppResources.No))
			{
				//Pentru a opri animatia de la reincarcare
				this.Navigation.RemovePage(this.Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]); 
				await Navigation.PopAsync();
				RestaurantMAUI.Helpers.RestAPI.KillAllData();
			}
		RestaurantMAUI.Helpers.RestAPI.LoadAllData();
	}

	/// <summary>
	/// On every text change the filter is set again and re-applied; it does nothing while the list
	/// has no DataSource, and any exception is ignored.
	/// </summary>
	void SearchText(object sender, TextChangedEventArgs e)
	{
		try
		{
			if (listView.DataSource != null)
			{
				listView.DataSource.Filter = FilterData;
				listView.DataSource.RefreshFilter();
			}
		}
		catch { }
	}
	/// <summary>
	/// Null text shows every line. Empty text also matches every line, because Contains("") is
	/// true. Otherwise a line stays visible when Id, Explicatii, Cod or CodUm contains the text,
	/// ignoring case; for example "piz" keeps "Pizza".
	/// </summary>
	bool FilterData(object obj)
	{
		if (entrySearch.Text == null)
			return true;
		var val = obj as BonData;
		if (val.Id.ToString().ToLower().Contains(entrySearch.Text.ToLower()) || val.Explicatii.ToLower().Contains(entrySearch.Text.ToLower()) ||
			val.Cod.ToLower().Contains(entrySearch.Text.ToLower()) || val.CodUm.ToLower().Contains(entrySearch.Text.ToLower()))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Any change in the scroll state removes focus from the search entry.
	/// </summary>
	void ScrollStateChanged(object sender, ScrollStateChangedEventArgs e)
	{
		if (entrySearch.IsFocused == true)
			entrySearch.Unfocus();
	}

	/// <summary>
	/// On drop, finds the group header that now owns the item at NewIndex. When the dragged line's
	/// Litera differs from the header key, Litera takes the key's value. The line is sent to the
	/// server whenever a group was found, even when its letter did not change. Any exception is
	/// ignored.
	/// </summary>
	void ListViewItemDragging(object sender, ItemDraggingEventArgs e)
	{
		try
		{
			if (e.Action == DragAction.Drop)
			{
				int index = e.NewIndex;
				var draggedData = listView.DataSource.DisplayItems[index];
				var group = GetGroup(draggedData, e);
				if (group != null)
				{
					BonData bon = e.DataItem as BonData;
					if (bon.Litera != group.Key.ToString())
					{
                        bon.Litera = group.Key.ToString();
                        // Only keys A to D set a new FelIcon; any other key keeps the previous
                        // icon.
                        switch (group.Key.ToString())
						{
							case "A":
								bon.FelIcon = "\uF823";
								break;
                            case "B":
                                bon.FelIcon = "\uF81E";
                                break;
                            case "C":
                                bon.FelIcon = "\uF705";
                                break;
                            case "D":
                                bon.FelIcon = "\uE32B";
                                break;
                        }
                    }
                    FunctionHelper.SendBonServer(bon);
				}
			}
		}
		catch (Exception ex)
		{ }
	}

	/// <summary>
	/// Walks the displayed items in order and returns the last group header seen before the target
	/// item. When the target is itself a header, the drag direction decides the result. With [A,
	/// a1, B, b1], dragging b1 up onto index 2 stops at B before recording it, so the result is A.
	/// Dragging a1 down onto index 2 records B and then stops, so the result is B. The result is
	/// null when no header precedes the target, or when an exception occurs.
	/// </summary>
	public Syncfusion.Maui.DataSource.Extensions.GroupResult GetGroup(object itemData, ItemDraggingEventArgs args)
	{
		try
		{
			Syncfusion.Maui.DataSource.Extensions.GroupResult resultItem = null;
			foreach (var item in listView.DataSource.DisplayItems)
			{
				if (itemData is Syncfusion.Maui.DataSource.Extensions.GroupResult)
				{
					if (args.OldIndex > args.NewIndex && item == itemData)
						break;
					else
					{
						if (item is Syncfusion.Maui.DataSource.Extensions.GroupResult)
							resultItem = item as Syncfusion.Maui.DataSource.Extensions.GroupResult;
						if (args.OldIndex < args.NewIndex && item == itemData)
							break;
					}
				}
				else
				{
					if (item == itemData)
						break;
					else
					{
						if (item is Syncfusion.Maui.DataSource.Extensions.GroupResult)
							resultItem = item as Syncfusion.Maui.DataSource.Extensions.GroupResult;
					}
				}
			}
			return resultItem;
		}
		catch
		{
			return null;
		}
	}
}
