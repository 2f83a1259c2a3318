/*
 * Keeps app-wide state in public static fields that any page can read or replace. These hold the
 * settings, the current user, the selected MeseData and the shared collections of SaliData,
 * MeseData, GrupeProduse, ArticoleProduse and BonData records.
 */
using System.Collections.ObjectModel;

namespace RestaurantMAUI.Helpers
{
    public class Constants
    {
        public Constants()
        {
        }

        public static AppSettings Settings = new AppSettings();
        public static UtilizatoriClass Utilizator = new UtilizatoriClass();
        public static MeseData MasaSelectata = new MeseData();
        /// <summary>
        /// Replacing one of these fields with a new collection raises no notification. Only edits
        /// to the existing instance fire ObservableCollection's change events.
        /// </summary>
        public static ObservableCollection<SaliData> SaliData = new ObservableCollection<SaliData>();
        public static ObservableCollection<MeseData> MeseData = new ObservableCollection<MeseData>();
        public static ObservableCollection<MeseData> FiltratMeseData = new ObservableCollection<MeseData>();
        public static ObservableCollection<GrupeProduse> GrupeData = new ObservableCollection<GrupeProduse>();
        public static ObservableCollection<ArticoleProduse> ArticoleData = new ObservableCollection<ArticoleProduse>();
        public static ObservableCollection<BonData> Bon = new ObservableCollection<BonData>();
        public static ObservableCollection<BonData> BonFiltrat = new ObservableCollection<BonData>();
    }
}
