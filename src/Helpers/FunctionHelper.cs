/*
 * Keeps the shared bill and table state in Constants in step as items are ordered, and formats and
 * sends receipt text to a printer. AddItemBon either merges a quantity into the bill line for the
 * same article, table and course letter or creates a new line. It stores the line in both
 * Constants.Bon and Constants.BonFiltrat, starts SendBonServer without awaiting it, then calls
 * RecalculDate to refresh the table and hall totals and colours. SendBonServer later finds the
 * line again by GUID and records the server id on it. ReturnTextRightfull pads receipt lines to a
 * fixed width, and SendToPrinte writes text to a TCP socket or posts it as JSON to a print
 * service.
 */
using Microsoft.Maui.Controls.Shapes;
using Newtonsoft.Json;
using RestSharp;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System;
using System.Threading.Tasks;

namespace RestaurantMAUI.Helpers
{
    class FunctionHelper
    {
        /// <summary>
        /// Seventeen single-character strings whose code points lie in the Unicode private use
        /// range.
        /// </summary>
        public static List<string> listIcons = new List<string>() { "\uE43F", "\uE42B", "\uE4C6", "\uF858", "\uF2E7", "\uF819", "\uE43B", "\uE30C", "\uF803", "\uF2E6", "\uE364", "\uF7F6", "\uF787", "\uE0CE", "\uE0CD", "\uE42D", "\uF7B7" };

        /// <summary>
        /// Fifteen background file names, indexes 0 to 14; RestAPI.GetMese hands them out to tables
        /// in turn.
        /// </summary>
        public static List<string> listImages = new List<string>() { "bg1.jpg", "bg2.jpg", "bg3.jpg", "bg4.jpg", "bg5.jpg", "bg6.jpg", "bg7.jpg", "bg8.jpg", "bg9.jpg", "bg10.jpg", "bg12.jpg", "bg13.jpg", "bg14.jpg", "bg15.jpg", "bgt2.jpg" };

        /// <summary>
        /// Adds cantitate of an article to the bill of meseData under the course in createFel,
        /// recomputing the line's net, VAT and final values. Exceptions are rethrown unchanged to
        /// the caller.
        /// </summary>
        public static void AddItemBon(ArticoleProduse objectData, MeseData meseData, FelSelection createFel, double cantitate)
        {
            try
            {
                // Matches on article ID, table ID and course letter together, so the same article
                // ordered under two course letters stays on two separate lines.
                BonData bonData = Constants.Bon.Where(rs => rs.Articol == objectData.ID && rs.Masa == meseData.ID && rs.Litera == createFel.Fel).FirstOrDefault();
                // Both indexes are taken before bonData may be replaced by a new object below; for
                // a new line both are -1, and the append branch further down is taken.
                int index = Constants.Bon.IndexOf(bonData);
                int indexMain = Constants.BonFiltrat.IndexOf(bonData);
                if (bonData != null)
                {
                    // Worked example: Pret 12.10, Cantitate 2, CotaTVA 21 gives Valoare 24.2,
                    // ValoareFaraTVA round(24.2 / 1.21, 2) = 20.00 and ValoareTVA 4.20. VAT is
                    // taken as gross minus the rounded net, not computed from the rate.
                    bonData.Cantitate += cantitate;
                    bonData.Valoare = bonData.Cantitate * bonData.Pret;
                    bonData.ValoareFaraTVA = Math.Round(((bonData.Pret * bonData.Cantitate) / (1 + (bonData.CotaTVA / 100d))), 2);
                    bonData.ValoareTVA = Math.Round((bonData.Pret * bonData.Cantitate) - bonData.ValoareFaraTVA, 2);
                    // The discount already on the line is kept and subtracted from the new gross
                    // value.
                    bonData.ValoareFinala = Math.Round(bonData.Valoare - bonData.ValoareDiscount, 2);
                }
                else
                {
                    // A new line copies the article's codes, tax data and price, and takes the
                    // operator ID and colour from the logged-in user in Constants.Utilizator.
                    bonData = new BonData();
                    bonData.Abonament = objectData.Abonament;
                    bonData.Cantitate = cantitate;
                    bonData.Cod = objectData.Cod;
                    bonData.CodOriginal = objectData.CodOriginal;
                    bonData.CodArticol = objectData.Cod;
                    bonData.CodUm = objectData.CodUM;
                    bonData.CotaTVA = objectData.CotaTVA;
                    bonData.Depozit = objectData.Depozit;

                    bonData.EcoTaxa = objectData.EcoTaxa;
                    bonData.Explicatii = objectData.Denumire;
                    bonData.EstePreparat = objectData.EstePreparat;
                    bonData.IncarcaSuma = objectData.IncarcaSuma;
                    bonData.TvaInvers = objectData.TvaInvers;
                    bonData.Articol = objectData.ID;
                    bonData.TipTVA = objectData.TipTVA;
                    bonData.Pret = objectData.Pret;
                    bonData.Litera = createFel.Fel;
                    bonData.FelIcon = createFel.FelIcon;
                    bonData.Masa = meseData.ID;
                    bonData.IdOperator = Constants.Utilizator.ID;
                    bonData.Valoare = cantitate * objectData.Pret;
                    // Unit net price, for example 12.10 / 1.21 = 10.00. It is only set when the
                    // line is created; the merge branch above leaves it as it was.
                    bonData.PretFaraTva = Math.Round(objectData.Pret / (1 + (objectData.CotaTVA / 100d)), 2);
                    bonData.ValoareFaraTVA = Math.Round(((objectData.Pret * cantitate) / (1 + (objectData.CotaTVA / 100d))), 2);
                    bonData.ValoareTVA = Math.Round((objectData.Pret * cantitate) - bonData.ValoareFaraTVA, 2);
                    bonData.ValoareFinala = Math.Round(bonData.Valoare - bonData.ValoareDiscount, 2);
                    // The GUID is what SendBonServer and RestAPI.GetVanzari use to find this line
                    // again, since the server Id is not known yet.
                    bonData.GUID = Guid.NewGuid().ToString();
                    bonData.CuloareHEX = Color.FromHex(Constants.Utilizator.CuloareHex);

                }
                // An existing line is written back at its own index, and into BonFiltrat only if
                // the filtered view holds it. A new line is appended to both lists, so both hold
                // the same object.
                if (index >= 0)
                {
                    Constants.Bon[index] = bonData;
                    if (indexMain >= 0)
                        Constants.BonFiltrat[indexMain] = bonData;
                }
                else
                {
                    Constants.Bon.Add(bonData);
                    Constants.BonFiltrat.Add(bonData);
                }
                // Not awaited: the server call finishes later, while RecalculDate runs straight
                // away on the local values.
                SendBonServer(bonData);
                FunctionHelper.RecalculDate(meseData);

            }
            catch (Exception)
            { throw; }
        }

        /// <summary>
        /// Posts the line through RestAPI.CreateVanzare, and on a positive id stores it as Id and
        /// sets OnServer on the matching entries of both lists. The lookups by GUID happen after
        /// the await, because the lists may have changed while the request ran. A zero id or any
        /// exception leaves Id and OnServer unchanged.
        /// </summary>
        public static async void SendBonServer(BonData oneData)
        {
            try
            {
                int idDoc = await RestAPI.CreateVanzare(oneData);
                int indexData = Constants.Bon.IndexOf(Constants.Bon.Where(rs => rs.GUID == oneData.GUID).FirstOrDefault());
                int indexDataFiltrat = Constants.BonFiltrat.IndexOf(Constants.BonFiltrat.Where(rs => rs.GUID == oneData.GUID).FirstOrDefault());
                if (idDoc > 0)
                {
                    Constants.Bon[indexData].Id = idDoc;
                    Constants.Bon[indexData].OnServer = true;
                    Constants.BonFiltrat[indexDataFiltrat].Id = idDoc;
                    Constants.BonFiltrat[indexDataFiltrat].OnServer = true;
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Recomputes one table's total from the bill and then its hall's total, and sets colour
        /// and Ocupat for both. The table total is the sum of ValoareFinala over that table's lines
        /// that are not Sters and have Antet 0. Any exception is caught and discarded, so the
        /// caller gets no signal.
        /// </summary>
        public static void RecalculDate(MeseData meseData)
        {
            try
            {
                double total = Constants.Bon.Where(rs => rs.Masa == meseData.ID && !rs.Sters && rs.Antet == 0).Sum(rs => rs.ValoareFinala);
                // index points into the full table list; the filtered list is handled separately
                // because it may not contain the table.
                int index = Constants.MeseData.IndexOf(Constants.MeseData.FirstOrDefault(rs => rs.ID == meseData.ID));
                MeseData oneData = Constants.FiltratMeseData.FirstOrDefault(rs => rs.ID == meseData.ID);
                if (oneData != null)
                {
                    int indexfiltrat = Constants.FiltratMeseData.IndexOf(oneData);
                    Constants.FiltratMeseData[indexfiltrat].Total = total;
                }
                Constants.MeseData[index].Total = total;
                if (total > 0)
                {
                    // A table colour of 0 falls back to the operator's colour. Otherwise the
                    // integer becomes #rrggbb: Culoare 16744448 (0x00FF8000) has Name "ff8000",
                    // padded to "00ff8000"; dropping the alpha pair leaves "#ff8000".
                    if (Constants.MeseData[index].Culoare == 0)
                        Constants.MeseData[index].CuloareHEX = Color.FromHex(Constants.Utilizator.CuloareHex);
                    else
                        Constants.MeseData[index].CuloareHEX = Color.FromHex("#" + System.Drawing.Color.FromArgb(Constants.MeseData[index].Culoare).Name.PadLeft(8, '0').Remove(0, 2));
                    Constants.MeseData[index].Ocupat = true;
                }
                else
                {
                    // Totals of zero or below land here and are stored as 0.
                    Constants.MeseData[index].Total = 0;
                    // An empty table gets a fixed neutral colour chosen by the app theme.
                    if (Application.Current.RequestedTheme == AppTheme.Dark)
                        Constants.MeseData[index].CuloareHEX = Color.FromHex("#1d1d1d");
                    else
                        Constants.MeseData[index].CuloareHEX = Color.FromHex("#EDF0F8");
                    Constants.MeseData[index].Ocupat = false;
                }

                if (Constants.FiltratMeseData.Count() > 0)
                {
                    // The filtered entry is located by meseData itself rather than by ID, then
                    // replaced with the updated object from the full list.
                    int oneDet = Constants.FiltratMeseData.IndexOf(meseData);
                    if (oneDet != -1)
                        Constants.FiltratMeseData[oneDet] = Constants.MeseData[index];
                }
                // The hall total is the sum of Total over all its tables in Constants.MeseData, so
                // the table must be updated first, as done above.
                int indexSala = Constants.SaliData.IndexOf(Constants.SaliData.Where(rs => rs.ID == meseData.Sala).FirstOrDefault());
                Constants.SaliData[indexSala].Total = Constants.MeseData.Where(rs => rs.Sala == meseData.Sala).Sum(rs => rs.Total);
                if (Constants.SaliData[indexSala].Total > 0)
                {
                    // Hall colour and Ocupat follow the same rules as the table colour above.
                    if (Constants.SaliData[indexSala].Culoare == 0)
                        Constants.SaliData[indexSala].CuloareHex = Color.FromHex(Constants.Utilizator.CuloareHex);
                    else
                        Constants.SaliData[indexSala].CuloareHex = Color.FromHex("#" + System.Drawing.Color.FromArgb(Constants.SaliData[indexSala].Culoare).Name.PadLeft(8, '0').Remove(0, 2));
                    Constants.SaliData[indexSala].Ocupat = true;
                }
                else
                {
                    if (Application.Current.RequestedTheme == AppTheme.Dark)
                        Constants.SaliData[indexSala].CuloareHex = Color.FromHex("#1d1d1d");
                    else
                        Constants.SaliData[indexSala].CuloareHex = Color.FromHex("#EDF0F8");
                    Constants.SaliData[indexSala].Ocupat = false;
                    Constants.SaliData[indexSala].Total = 0;
                }
            }
            catch (Exception ex)
            { }
        }


        /// <summary>
        /// Builds one receipt line with text on the left and number on the right, joined by spaces
        /// or, when type is true, dots. The loop adds 48 - text.Length - number.Length fill
        /// characters, so a fitting line is 48 characters long: "Pizza" and "25.00" get 38 spaces.
        /// If the two together exceed 47 characters they are joined with no fill; a null argument
        /// yields null.
        /// </summary>
        public static String ReturnTextRightfull(String text, String number, Boolean type = false)
        {
            try
            {
                int lengthAll = 47;
                int lengthText = text.Length;
                int lengthNumber = number.Length;
                int i = 0;
                String textFinal = text;
                for (i = 0; i <= lengthAll - lengthText - lengthNumber; i++)
                {
                    if (type == false)
                    {
                        textFinal += " ";
                    }
                    else
                    {
                        textFinal += ".";
                    }
                }
                return textFinal + number;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sends receipt text either straight to a network printer or through an HTTP print
        /// service, returning true on success. Settings.PrinterIP must be set even for the HTTP
        /// route, otherwise false is returned without sending. Any exception, such as a refused
        /// connection or an unparsable address, gives false.
        /// </summary>
        public static async Task<Boolean> SendToPrinte(String textSend, int printer)
        {
            try
            {
                if (!String.IsNullOrEmpty(Constants.Settings.PrinterIP))
                {
                    // The control characters built from codes 27 and 29 are appended after the
                    // receipt body, so they reach the printer last.
                    String text = Convert.ToString((char)29);
                    String textCut = Convert.ToString((char)27) + "@" + text + "V\x01";
                    textSend += textCut;
                    if (!Constants.Settings.PrintComputer)
                    {
                        using Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        client.NoDelay = true;
                        IPAddress ip = IPAddress.Parse(Constants.Settings.PrinterIP);
                        // printer 1 selects the PrinterIPBAR address; any other value keeps
                        // PrinterIP.
                        if (printer == 1)
                        {
                            ip = IPAddress.Parse(Constants.Settings.PrinterIPBAR);
                        }
                        int port = 9100;
                        IPEndPoint iPEndPoint = new IPEndPoint(ip, port);
                        client.Connect(iPEndPoint);
                        // ASCII encoding replaces every character outside 0-127 with '?', so
                        // accented letters do not reach the printer as written.
                        Byte[] byteDateLine = System.Text.Encoding.ASCII.GetBytes(textSend);
                        client.Send(byteDateLine);
                        client.Close();
                        return true;
                    }
                    else
                    {
                        // With PrintComputer set, the text goes into a Sender object and is posted
                        // as indented JSON to /api/Printer on IPPrinter:PortPrinter; the result
                        // follows response.IsSuccessful.
                        Sender printMessage = new Sender()
                        {
                            PrintData = textSend
                        };
                        string output = JsonConvert.SerializeObject(printMessage, Formatting.Indented);

                        String url = "http://" + Constants.Settings.IPPrinter + ":" + Constants.Settings.PortPrinter + "/api/Printer";
                        var client = new RestSharp.RestClient(url);
                        var request = new RestRequest(url, RestSharp.Method.Post);
                        request.AddParameter("application/json", output, ParameterType.RequestBody);
                        var response = await client.PostAsync(request);
                        if (response.IsSuccessful)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Sums Valoare, the gross value before discount, over a collection of bill lines; a value
        /// that is not enumerable gives 0. The items are copied to a list through the Syncfusion
        /// extension before summing.
        /// </summary>
        public object ConvertGroup(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double totalBill = 0;
            if (value is System.Collections.IEnumerable collection)
            {
                List<object> items = Syncfusion.Maui.DataSource.Extensions.FunctionalExtensions.ToList<object>(collection).ToList();
                if (items != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        var Item = items[i] as BonData;
                        totalBill += Item.Valoare;
                    }
                }
            }
            return totalBill;
        }
        /// <summary>
        /// Same sum of Valoare as ConvertGroup, but iterating the collection directly. Any
        /// exception during the loop returns 0 instead of the partial total.
        /// </summary>
        public object ConvertMain(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double totalBill = 0;
                if (value is System.Collections.IEnumerable collection)
                {
                    foreach (var vOrders in collection)
                    {
                        var Item = vOrders as BonData;
                        totalBill += Item.Valoare;
                    }
                }
                return totalBill;
            }
            catch(Exception ex)
            { return 0; }
        }
    }




}
