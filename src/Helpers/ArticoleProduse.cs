/*
 * Holds one ArticoleProduse record as bindable state. Each public property reads a private backing
 * member, and every assignment calls OnPropertyChanged with that property's own name so that
 * listeners such as MAUI bindings refresh. No property checks its value or derives another one, so
 * values stay exactly as assigned. Constants.ArticoleData holds the shared collection of these
 * objects.
 */
using System.ComponentModel;

namespace RestaurantMAUI.Helpers
{
    public class ArticoleProduse : INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Backing members are private auto-properties, not fields. Only the public wrappers below
        /// raise change events, so assigning these directly inside the class would update the value
        /// without telling listeners.
        /// </summary>
        int id { get; set; }
        bool activ { get; set; }
        string cod { get; set; }
        string codOriginal { get; set; }
        string denumire { get; set; }
        int grupaProduse { get; set; }
        double pret { get; set; }
        double cotaTVA { get; set; }
        string codUM { get; set; }
        bool abonament { get; set; }
        int depozit { get; set; }
        double ecoTaxa { get; set; }
        double incarcaSuma { get; set; }
        bool tvaInvers { get; set; }
        int tipTVA { get; set; }
        bool estePreparat { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every setter notifies even when the new value equals the old one, so assigning the same
        /// ID again still triggers a refresh.
        /// </summary>
        public int ID { get => id; set { id = value; OnPropertyChanged(nameof(ID)); } }
        public bool Activ { get => activ; set { activ = value; OnPropertyChanged(nameof(Activ)); } }
        public string Cod { get => cod; set { cod = value; OnPropertyChanged(nameof(Cod)); } }
        public string CodOriginal { get => codOriginal; set { codOriginal = value; OnPropertyChanged(nameof(CodOriginal)); } }
        public string Denumire { get => denumire; set { denumire = value; OnPropertyChanged(nameof(Denumire)); } }
        public int GrupaProduse { get => grupaProduse; set { grupaProduse = value; OnPropertyChanged(nameof(GrupaProduse)); } }
        /// <summary>
        /// Pret and CotaTVA are stored independently, and nothing here computes one from the other.
        /// </summary>
        public double Pret { get => pret; set { pret = value; OnPropertyChanged(nameof(Pret)); } }
        public double CotaTVA { get => cotaTVA; set { cotaTVA = value; OnPropertyChanged(nameof(CotaTVA)); } }
        public string CodUM { get => codUM; set { codUM = value; OnPropertyChanged(nameof(CodUM)); } }
        public bool Abonament { get => abonament; set { abonament = value; OnPropertyChanged(nameof(Abonament)); } }
        public int Depozit { get => depozit; set { depozit = value; OnPropertyChanged(nameof(Depozit)); } }
        public double EcoTaxa { get => ecoTaxa; set { ecoTaxa = value; OnPropertyChanged(nameof(EcoTaxa)); } }
        public double IncarcaSuma { get => incarcaSuma; set { incarcaSuma = value; OnPropertyChanged(nameof(IncarcaSuma)); } }
        public bool TvaInvers { get => tvaInvers; set { tvaInvers = value; OnPropertyChanged(nameof(TvaInvers)); } }
        public int TipTVA { get => tipTVA; set { tipTVA = value; OnPropertyChanged(nameof(TipTVA)); } }
        public bool EstePreparat { get => estePreparat; set { estePreparat = value; OnPropertyChanged(nameof(EstePreparat)); } }

        public void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null, so this check avoids a
            // NullReferenceException. The name passed in should match a property so binding
            // engines can match it.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
