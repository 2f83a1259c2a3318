/*
 * Fetches data over plain HTTP from the cache server at Settings.CacheURL and mirrors it into the
 * shared lists in Constants. Each Get method downloads one list and merges it by ID, or by GUID
 * for bill lines. Stored entries are replaced in place, new ones are appended, and entries the
 * server marks inactive or deleted are dropped; each method returns false on an unsuccessful
 * response or any exception. LoadAllData runs the downloads in order (halls, tables, groups,
 * articles, sales), and LoadRefresh repeats only halls, tables and sales. CreateVanzare and
 * StergeVanzare post one bill line and return the server's integer answer, or 0.
 */
using Newtonsoft.Json;
using RestaurantMAUI.Helpers;
using RestSharp;
using System;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Http;

namespace RestaurantMAUI.Helpers
{
    class RestAPI
    {
        /// <summary>
        /// Sends the password as an escaped URL path segment and returns the user deserialized from
        /// the response. A failed response or an exception comes back as an object whose Eroare
        /// holds the response body or the exception message.
        /// </summary>
        public static async Task<UtilizatoriClass> LoginUser(string password)
        {
            try
            {
                String url = "http://" + Constants.Settings.CacheURL + "login/" + Uri.EscapeDataString(password);
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                // The timeout is given in milliseconds; every request in this class uses 10000.
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    var itemsData = JsonConvert.DeserializeObject<UtilizatoriClass>(response.Content);
                    return itemsData;
                }
                else
                {
                    return new UtilizatoriClass() { Eroare = response.Content };
                }
            }
            catch (Exception ex)
            {
                return new UtilizatoriClass() { Eroare = ex.Message };
            }
        }

        /// <summary>
        /// Merges the hall list into Constants.SaliData. An inactive hall is removed if stored and
        /// is otherwise skipped, so it is never added.
        /// </summary>
        public static async  Task<bool> GetSali()
        {
            try
            {
                string url = "http://" + Constants.Settings.CacheURL + "getsali";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    List<SaliData> listSali = JsonConvert.DeserializeObject<List<SaliData>>(response.Content);
                    listSali.ForEach(oneData =>
                    {
                        var oneSaved = Constants.SaliData.Where(rs => rs.ID == oneData.ID).FirstOrDefault();
                        if(!oneData.Activ && !(oneSaved is null))
                                Constants.SaliData.Remove(oneSaved);
                        if (!oneData.Activ)
                            return;
                        // Halls with a positive total take their stored Culoare as #rrggbb, the
                        // alpha pair of the hex name dropped, so a Culoare of 0 becomes #000000.
                        // Empty halls get a theme-dependent neutral colour.
                        if(oneData.Total > 0)
                        {
                            oneData.CuloareHex = Microsoft.Maui.Graphics.Color.FromHex("#" + System.Drawing.Color.FromArgb(oneData.Culoare).Name.PadLeft(8, '0').Remove(0, 2));
                            oneData.Ocupat = true;
                        }
                        else
                        {
                            if (Application.Current.RequestedTheme == AppTheme.Dark)
                                oneData.CuloareHex = Microsoft.Maui.Graphics.Color.FromHex("#2d2d2e");
                            else
                                oneData.CuloareHex = Microsoft.Maui.Graphics.Color.FromHex("#FFFFFF");
                            oneData.Ocupat = false;
                        }
                        // The checks run in order, so "Sala 1" gets bg5.jpg; a name matching none
                        // of them keeps the BGImage the deserialized object already has.
                        if (oneData.Denumire.Contains("Sala"))
                            oneData.BGImage = "bg5.jpg";
                        else if (oneData.Denumire.Contains("1"))
                            oneData.BGImage = "bg2.jpg";
                        else if (oneData.Denumire.Contains("2"))
                            oneData.BGImage = "bgt2.jpg";
                        // Replacing by index keeps the hall's position in the list; new halls go
                        // to the end.
                        if (!(oneSaved is null))
                            Constants.SaliData[Constants.SaliData.IndexOf(oneSaved)] = oneData;
                        else
                            Constants.SaliData.Add(oneData);
                    });
                    return true;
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
        /// Merges the table list into Constants.MeseData, and also replaces the same table in
        /// FiltratMeseData when it is there; new tables are added only to the full list. Inactive
        /// tables are removed from both lists and return before the background image counter moves.
        /// </summary>
        public static async Task<bool> GetMese()
        {
            try
            {
                string url = "http://" + Constants.Settings.CacheURL + "getmese";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    List<MeseData> listMese = JsonConvert.DeserializeObject<List<MeseData>>(response.Content);
                    int indexImagine = 0;
                    listMese.ForEach(oneData =>
                    {
                        var oneSaved = Constants.MeseData.Where(rs => rs.ID == oneData.ID).FirstOrDefault();
                        var oneDet = Constants.FiltratMeseData.Where(rs => rs.ID == oneData.ID).FirstOrDefault();
                        if (!oneData.Activ)
                        {
                            if (!(oneSaved is null))
                                Constants.MeseData.Remove(oneSaved);
                            if (!(oneDet is null))
                                Constants.FiltratMeseData.Remove(oneDet);
                            return;
                        }
                        if (oneData.Total > 0)
                        {
                            oneData.CuloareHEX = Microsoft.Maui.Graphics.Color.FromHex("#" + System.Drawing.Color.FromArgb(oneData.Culoare).Name.PadLeft(8, '0').Remove(0, 2));
                            oneData.Ocupat = true;
                        }
                        else
                        {
                            if (Application.Current.RequestedTheme == AppTheme.Dark)
                                oneData.CuloareHEX = Microsoft.Maui.Graphics.Color.FromHex("#2d2d2e");
                            else
                                oneData.CuloareHEX = Microsoft.Maui.Graphics.Color.FromHex("#FFFFFF");
                            oneData.Ocupat = false;
                        }
                        // The counter moves before use, so with 15 images the active tables get
                        // indexes 1, 2, ..., 14, 0, 1, and the first gets bg2.jpg. Images are
                        // assigned afresh on every call by position in the response.
                        if (indexImagine < FunctionHelper.listImages.Count() - 1)
                            indexImagine += 1;
                        else
                            indexImagine = 0;
                        oneData.BGImage = FunctionHelper.listImages[indexImagine];
                        // oneDet and oneSaved were both found before any change to the lists, so
                        // each replace uses the stored object's current index.
                        if (!(oneDet is null))
                            Constants.FiltratMeseData[Constants.FiltratMeseData.IndexOf(oneDet)] = oneData;
                        if (!(oneSaved is null))
                            Constants.MeseData[Constants.MeseData.IndexOf(oneSaved)] = oneData;
                        else
                            Constants.MeseData.Add(oneData);
                    });
                    return true;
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
        /// Merges product groups by ID into Constants.GrupeData; no group is removed here.
        /// </summary>
        public static async Task<bool> GetGrupe()
        {
            try
            {
                string url = "http://" + Constants.Settings.CacheURL + "getgrupe";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    List<GrupeProduse> listGrupe = JsonConvert.DeserializeObject<List<GrupeProduse>>(response.Content);
                    listGrupe.ForEach(oneData =>
                    {
                        oneData.Icon = System.Text.RegularExpressions.Regex.Unescape(oneData.Icon);
                        var data = Constants.GrupeData.Where(rs => rs.ID == oneData.ID).FirstOrDefault();
                        if (!(data is null))
                        {
                            Constants.GrupeData[Constants.GrupeData.IndexOf(data)] = oneData;
                        }
                        else
                        {
                            Constants.GrupeData.Add(oneData);
                        }
                    });
                    return true;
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
        /// Merges articles by ID into Constants.ArticoleData: an inactive article is removed if
        /// stored and never added if new.
        /// </summary>
        public static async Task<bool> GetArticole()
        {
            try
            {
                string url = "http://" + Constants.Settings.CacheURL + "getarticole";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    List<ArticoleProduse> listArticole = JsonConvert.DeserializeObject<List<ArticoleProduse>>(response.Content);
                    listArticole.ForEach(oneData =>
                    {
                        var data = Constants.ArticoleData.Where(rs => rs.ID == oneData.ID).FirstOrDefault();
                        if (!(data is null))
                        {
                            if (!oneData.Activ)
                                Constants.ArticoleData.Remove(data);
                            else
                                Constants.ArticoleData[Constants.ArticoleData.IndexOf(data)] = oneData;
                        }
                        else if (oneData.Activ)
                        {
                            Constants.ArticoleData.Add(oneData);
                        }
                    });
                    return true;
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
        /// Downloads sale lines for a date window around today and merges them by GUID into
        /// Constants.Bon, and into Constants.BonFiltrat when they belong to the selected table.
        /// </summary>
        public static async Task<bool> GetVanzari()
        {
            try
            {
                // Both bounds are OLE Automation date serials shifted by the fixed offset 21548
                // and floored to whole days, one for yesterday and one for tomorrow.
                double iStartDate = System.Math.Floor(DateTime.Now.AddDays(-1).ToOADate() + 21548);
                double iEndDate = System.Math.Floor(DateTime.Now.AddDays(1).ToOADate() + 21548);
                string url = "http://" + Constants.Settings.CacheURL + "getvanzariphone/" + iStartDate.ToString() + "/" + iEndDate.ToString();
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Get);
                request.Timeout = 10000;
                var response = await client.ExecuteGetAsync(request);
                if (response.IsSuccessful)
                {
                    List<BonData> listVanzari = JsonConvert.DeserializeObject<List<BonData>>(response.Content);
                    foreach (var oneData in listVanzari)
                    {
                        var data = Constants.Bon.Where(rs => rs.GUID == oneData.GUID).FirstOrDefault();
                        var dataMain = Constants.BonFiltrat.Where(rs => rs.GUID == oneData.GUID).FirstOrDefault();
                        // Lines marked Sters or carrying a positive Antet are removed from both
                        // lists; RecalculDate likewise leaves such lines out of table totals.
                        if (oneData.Sters || oneData.Antet > 0)
                        {
                            if (!(data is null))
                            {
                                Constants.Bon.Remove(data);
                            }
                            if (!(dataMain is null))
                                Constants.BonFiltrat.Remove(dataMain);
                        }
                        else
                        {
                            // Course letters A to D each get a glyph; other letters keep the
                            // FelIcon from the server. A line whose Cod contains "bacsis" in any
                            // letter case gets its own glyph instead.
                            switch (oneData.Litera)
                            {
                                case "A":
                                    oneData.FelIcon = "\uF823";
                                    break;
                                case "B":
                                    oneData.FelIcon = "\uF81E";
                                    break;
                                case "C":
                                    oneData.FelIcon = "\uF705";
                                    break;
                                case "D":
                                    oneData.FelIcon = "\uE32B";
                                    break;
                            }
                            if (oneData.Cod.ToLower().Contains("bacsis"))
                            {
                                oneData.FelIcon = "\uF51E";
                            }
                            // A stored line takes the server's values in place, so the pages and sheets
                            // that hold it keep working on the same object.
                            if (!(data is null))
                            {
                                JsonConvert.PopulateObject(JsonConvert.SerializeObject(oneData), data);
                            }
                            else
                            {
                                Constants.Bon.Add(oneData);
                            }
                            if (!(dataMain is null))
                            {
                                // dataMain and data can be the same object, since AddItemBon puts
                                // one object into both lists; the check avoids populating it
                                // twice.
                                if (dataMain != data)
                                    JsonConvert.PopulateObject(JsonConvert.SerializeObject(oneData), dataMain);
                            }
                            else if (Constants.MasaSelectata.ID == oneData.Masa)
                            {
                                Constants.BonFiltrat.Add(oneData);
                            }
                        }
                    }
                    return true;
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
        /// Empties the seven shared lists this class fills, filtered views included.
        /// </summary>
        public static void KillAllData()
        {
            Constants.SaliData.Clear();
            Constants.FiltratMeseData.Clear();
            Constants.MeseData.Clear();
            Constants.GrupeData.Clear();
            Constants.ArticoleData.Clear();
            Constants.BonFiltrat.Clear();
            Constants.Bon.Clear();
        }

        /// <summary>
        /// async void, so callers cannot await it and regain control at the first await. The five
        /// downloads run one after another, and a step returning false does not stop the later
        /// ones.
        /// </summary>
        public static async void LoadAllData()
        {
            await RestAPI.GetSali();
            await RestAPI.GetMese();
            await RestAPI.GetGrupe();
            await RestAPI.GetArticole();
            await RestAPI.GetVanzari();
        }
        /// <summary>
        /// Same as LoadAllData without groups and articles, which stay as last loaded.
        /// </summary>
        public static async void LoadRefresh()
        {
            await RestAPI.GetSali();
            await RestAPI.GetMese();
            await RestAPI.GetVanzari();
        }

        /// <summary>
        /// Posts the whole bill line as JSON and returns the response body parsed as an int, which
        /// SendBonServer stores as the line's Id when positive. A failed response, or a body that
        /// is not a number, gives 0.
        /// </summary>
        public static async Task<int> CreateVanzare(BonData bonData)
        {
            try
            {
                
                var url = "http://" + Constants.Settings.CacheURL + "creazavanzare";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Post);
                request.Timeout = 10000;
                var body = JsonConvert.SerializeObject(bonData);
                request.AddStringBody(body, DataFormat.Json);
                var response = await client.ExecutePostAsync(request);
                if (response.IsSuccessful)
                {
                    return Convert.ToInt32(response.Content);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// Same request shape as CreateVanzare, sent to stergevanzare; returns the server's
        /// integer, or 0 on failure.
        /// </summary>
        public static async Task<int> StergeVanzare(BonData bonData)
        {
            try
            {
                var url = "http://" + Constants.Settings.CacheURL + "stergevanzare";
                using var client = new RestSharp.RestClient(url);
                var request = new RestRequest(url, RestSharp.Method.Post);
                request.Timeout = 10000;
                var body = JsonConvert.SerializeObject(bonData);
                request.AddStringBody(body, DataFormat.Json);
                var response = await client.ExecutePostAsync(request);
                if (response.IsSuccessful)
                {
                    return Convert.ToInt32(response.Content);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                return 0;
            }
        }
    }
}
