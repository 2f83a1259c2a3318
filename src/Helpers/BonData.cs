/*
 * Represents one line of a Bon as bindable state. Every public property wraps a private backing
 * member and raises PropertyChanged with its own name on each assignment, whether or not the value
 * changed. The class only holds values and no setter updates another, so amounts such as Valoare,
 * ValoareFaraTVA, ValoareTVA and ValoareFinala agree only if the caller sets them together.
 * Instances live in Constants.Bon and Constants.BonFiltrat, and ConverterGroup adds up their
 * ValoareFinala.
 */
using System.ComponentModel;
using Syncfusion.Maui.Core;

namespace RestaurantMAUI.Helpers
{
    public class BonData : INotifyPropertyChanged
    {
        #region Variables
        /// <summary>
        /// Private auto-properties hold the state. Assigning them inside the class bypasses
        /// OnPropertyChanged, so listeners would not be told of the change.
        /// </summary>
        int id { get; set; }
        int masa { get; set; }
        string explicatii { get; set; }
        double cantitate { get; set; }
        string um { get; set; }
        double pret { get; set; }
        double valoare { get; set; }
        int articol { get; set; }
        int tipTVA { get; set; }
        string codArticol { get; set; }
        string litera { get; set; }
        string felIcon { get; set; }
        string guid { get; set; }
        int isDiscount { get; set; }
        double discount { get; set; }
        double discountVal { get; set; }
        double valoareDiscount { get; set; }
        bool sters { get; set; }
        int utilizatorStergere { get; set; }
        bool onServer { get; set; }
        bool abonament { get; set; }
        int antet { get; set; }
        int idDetaliu { get; set; }
        double cantitateOriginala { get; set; }
        int cardAbonament { get; set; }
        string cod { get; set; }
        string codOriginal { get; set; }
        string codUm { get; set; }
        double cotaTVA { get; set; }
        int depozit { get; set; }
        double ecoTaxa { get; set; }
        bool isStorno { get; set; }
        int persoana { get; set; }
        int idOperator { get; set; }
        double pretFaraTva { get; set; }
        bool scosNota { get; set; }
        int stornoId { get; set; }
        bool trimisServer { get; set; }
        bool tvaInvers { get; set; }
        double valoareFaraTVA { get; set; }
        double valoareTVA { get; set; }
        double incarcaSuma { get; set; }
        double valoareFinala { get; set; }
        int culoare { get; set; }
        /// <summary>
        /// Stored separately from the int culoare. Nothing in this class converts between the two,
        /// so changing one leaves the other as it was.
        /// </summary>
        Microsoft.Maui.Graphics.Color culoareHEX { get; set; }
        bool estePreparat { get; set; }
        #endregion

        /// <summary>
        /// Stays null until something subscribes, which is why OnPropertyChanged checks it first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get => id; set { id = value; OnPropertyChanged(nameof(Id)); } }
        public int Masa { get => masa; set { masa = value; OnPropertyChanged(nameof(Masa)); } }
        public string Explicatii { get => explicatii; set { explicatii = value; OnPropertyChanged(nameof(Explicatii)); } }
        /// <summary>
        /// Setting Cantitate does not touch Pret, Valoare or ValoareFinala, so a caller that
        /// changes the quantity must recompute and assign those itself. For example, changing
        /// Cantitate from 1 to 2 while ValoareFinala is 10 still adds 10 to the ConverterGroup sum.
        /// </summary>
        public double Cantitate { get => cantitate; set { cantitate = value; OnPropertyChanged(nameof(Cantitate)); } }
        /// <summary>
        /// UM and CodUm are separate members with separate backing values, and setting one does not
        /// change the other.
        /// </summary>
        public string UM { get => um; set { um = value; OnPropertyChanged(nameof(UM)); } }
        public double Pret { get => pret; set { pret = value; OnPropertyChanged(nameof(Pret)); } }
        public double Valoare { get => valoare; set { valoare = value; OnPropertyChanged(nameof(Valoare)); } }
        public int Articol { get => articol; set { articol = value; OnPropertyChanged(nameof(Articol)); } }
        public int TipTVA { get => tipTVA; set { tipTVA = value; OnPropertyChanged(nameof(TipTVA)); } }
        public string CodArticol { get => codArticol; set { codArticol = value; OnPropertyChanged(nameof(CodArticol)); } }
        public string Litera { get => litera; set { litera = value; OnPropertyChanged(nameof(Litera)); } }
        public string FelIcon { get => felIcon; set { felIcon = value; OnPropertyChanged(nameof(FelIcon)); } }
        public string GUID { get => guid; set { guid = value; OnPropertyChanged(nameof(GUID)); } }
        /// <summary>
        /// IsDiscount is an int, not a bool, so it accepts any value. Discount, DiscountVal and
        /// ValoareDiscount are likewise independent doubles, and no link between them is kept here.
        /// </summary>
        public int IsDiscount { get => isDiscount; set { isDiscount = value; OnPropertyChanged(nameof(IsDiscount)); } }
        public double Discount { get => discount; set { discount = value; OnPropertyChanged(nameof(Discount)); } }
        public double DiscountVal { get => discountVal; set { discountVal = value; OnPropertyChanged(nameof(DiscountVal)); } }
        public double ValoareDiscount { get => valoareDiscount; set { valoareDiscount = value; OnPropertyChanged(nameof(ValoareDiscount)); } }
        /// <summary>
        /// Sters, ScosNota, IsStorno, OnServer and TrimisServer are plain flags. Setting one does
        /// not remove the line from any collection, so ConverterGroup still counts its
        /// ValoareFinala when given the line.
        /// </summary>
        public bool Sters { get => sters; set { sters = value; OnPropertyChanged(nameof(Sters)); } }
        public int UtilizatorStergere { get => utilizatorStergere; set { utilizatorStergere = value; OnPropertyChanged(nameof(UtilizatorStergere)); } }
        public bool OnServer { get => onServer; set { onServer = value; OnPropertyChanged(nameof(OnServer)); } }
        public bool Abonament { get => abonament; set { abonament = value; OnPropertyChanged(nameof(Abonament)); } }
        public int Antet { get => antet; set { antet = value; OnPropertyChanged(nameof(Antet)); } }
        /// <summary>
        /// Kept beside Cantitate as a separate value, and neither setter copies into the other.
        /// </summary>
        public double CantitateOriginala { get => cantitateOriginala; set { cantitateOriginala = value; OnPropertyChanged(nameof(CantitateOriginala)); } }
        public int CardAbonament { get => cardAbonament; set { cardAbonament = value; OnPropertyChanged(nameof(CardAbonament)); } }
        public string Cod { get => cod; set { cod = value; OnPropertyChanged(nameof(Cod)); } }
        public string CodOriginal { get => codOriginal; set { codOriginal = value; OnPropertyChanged(nameof(CodOriginal)); } }
        public string CodUm { get => codUm; set { codUm = value; OnPropertyChanged(nameof(CodUm)); } }
        public double CotaTVA { get => cotaTVA; set { cotaTVA = value; OnPropertyChanged(nameof(CotaTVA)); } }
        public int Depozit { get => depozit; set { depozit = value; OnPropertyChanged(nameof(Depozit)); } }
        public double EcoTaxa { get => ecoTaxa; set { ecoTaxa = value; OnPropertyChanged(nameof(EcoTaxa)); } }
        public bool IsStorno { get => isStorno; set { isStorno = value; OnPropertyChanged(nameof(IsStorno)); } }
        public int Persoana { get => persoana; set { persoana = value; OnPropertyChanged(nameof(Persoana)); } }
        public int IdOperator { get => idOperator; set { idOperator = value; OnPropertyChanged(nameof(IdOperator)); } }
        public double PretFaraTva { get => pretFaraTva; set { pretFaraTva = value; OnPropertyChanged(nameof(PretFaraTva)); } }
        public bool ScosNota { get => scosNota; set { scosNota = value; OnPropertyChanged(nameof(ScosNota)); } }
        /// <summary>
        /// The property is named IDDetaliu while its backing member is idDetaliu, so bindings must
        /// use the property's exact casing.
        /// </summary>
        public int IDDetaliu { get => idDetaliu; set { idDetaliu = value; OnPropertyChanged(nameof(IDDetaliu)); } }
        public int StornoId { get => stornoId; set { stornoId = value; OnPropertyChanged(nameof(StornoId)); } }
        public bool TrimisServer { get => trimisServer; set { trimisServer = value; OnPropertyChanged(nameof(TrimisServer)); } }
        public bool TvaInvers { get => tvaInvers; set { tvaInvers = value; OnPropertyChanged(nameof(TvaInvers)); } }
        public double ValoareFaraTVA { get => valoareFaraTVA; set { valoareFaraTVA = value; OnPropertyChanged(nameof(ValoareFaraTVA)); } }
        public double ValoareTVA { get => valoareTVA; set { valoareTVA = value; OnPropertyChanged(nameof(ValoareTVA)); } }
        public double IncarcaSuma { get => incarcaSuma; set { incarcaSuma = value; OnPropertyChanged(nameof(IncarcaSuma)); } }
        /// <summary>
        /// ConverterGroup adds up this amount across a group of lines, so a line counts only once
        /// this is assigned. A new BonData holds 0.
        /// </summary>
        public double ValoareFinala { get => valoareFinala; set { valoareFinala = value; OnPropertyChanged(nameof(ValoareFinala)); } }
        public int Culoare { get => culoare; set { culoare = value; OnPropertyChanged(nameof(Culoare)); } }
        public Microsoft.Maui.Graphics.Color CuloareHEX { get => culoareHEX; set { culoareHEX = value; OnPropertyChanged(nameof(CuloareHEX)); } }
        public bool EstePreparat { get => estePreparat; set { estePreparat = value; OnPropertyChanged(nameof(EstePreparat)); } }
        
        /// <summary>
        /// Raises PropertyChanged for the given name when at least one handler is attached. Without
        /// handlers the event is null and the call does nothing.
        /// </summary>
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
