/*
 * Holds the app's saved configuration as one SQLite row and lets bound views follow changes to it.
 * Each public property reads and writes a private auto-property, then raises PropertyChanged under
 * its own name, even when the new value equals the old. SplashPage loads an instance from the
 * local database into Constants.Settings and copies RefreshTimmer into App.variableTimer.
 */
using SQLite;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RestaurantMAUI.Helpers;

public class AppSettings : INotifyPropertyChanged
{
    /// <summary>
    /// The private backing members raise no notification, so code that sets them directly bypasses
    /// PropertyChanged and leaves views bound to the public property showing the old value.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    private int idMobile { get; set; }
    private string cacheURL { get; set; }
    private string ip { get; set; }
    private string ipPrinter { get; set; }
    private string port { get; set; }
    private string portPrinter { get; set; }
    private string csp { get; set; }
    private string printerIP { get; set; }
    private string printerIPBAR { get; set; }
    private string company { get; set; }
    private string address { get; set; }
    private string cf { get; set; }
    private bool returnReceipt { get; set; }
    private bool maintainConfig { get; set; }
    private bool printDelete { get; set;}
    private bool maintainConfigQuantity { get; set; }
    private bool makeSound { get; set; }
    private bool printComputer { get; set; }
    private int refreshTimmer { get; set; }

    /// <summary>
    /// IDMobile is the row key that SQLite numbers on insert, so a new instance holds 0 until it is
    /// stored.
    /// </summary>
    [PrimaryKey, AutoIncrement]
    public int IDMobile { get => idMobile; set { idMobile = value; OnPropertyChanged("IDMobile"); } }
    public string CacheURL { get => cacheURL; set { cacheURL = value; OnPropertyChanged("CacheURL"); } }
    public string IP { get => ip; set { ip = value; OnPropertyChanged("IP"); } }
    public string IPPrinter { get => ipPrinter; set { ipPrinter = value; OnPropertyChanged("IPPrinter"); } }
    public string Port { get => port; set { port = value; OnPropertyChanged("Port"); } }
    public string PortPrinter { get => portPrinter; set { portPrinter = value; OnPropertyChanged("PortPrinter"); } }
    public string CSP { get => csp; set { csp = value; OnPropertyChanged("CSP"); } }
    public string PrinterIP { get => printerIP; set { printerIP = value; OnPropertyChanged("PrinterIP"); } }
    public string PrinterIPBAR { get => printerIPBAR; set { printerIPBAR = value; OnPropertyChanged("PrinterIPBAR"); } }
    public string Company { get => company; set { company = value; OnPropertyChanged("Company"); } }
    public string Address { get => address; set { address = value; OnPropertyChanged("Address"); } }
    public string CF { get => cf; set { cf = value; OnPropertyChanged("CF"); } }
    public bool ReturnReceipt { get => returnReceipt; set { returnReceipt = value; OnPropertyChanged("ReturnReceipt"); } }
    public bool MaintainConfig { get => maintainConfig; set { maintainConfig = value; OnPropertyChanged("MaintainConfig"); } }
    public bool PrintDelete { get => printDelete; set { printDelete = value; OnPropertyChanged("PrintDelete"); } }
    public bool MaintainConfigQuantity { get => maintainConfigQuantity; set { maintainConfigQuantity = value; OnPropertyChanged("MaintainConfigQuantity"); } }
    public bool MakeSound { get => makeSound; set { makeSound = value; OnPropertyChanged("MakeSound"); } }
    public bool PrintComputer { get => printComputer; set { printComputer = value; OnPropertyChanged("PrintComputer"); } }
    /// <summary>
    /// SplashPage copies this into App.variableTimer only when it is above 3; for example 5
    /// replaces the timer value, while 2 or 3 leaves it as it was.
    /// </summary>
    public int RefreshTimmer { get => refreshTimmer; set { refreshTimmer = value; OnPropertyChanged("RefreshTimmer"); } }
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Public so outside code can raise a notification for any name; when no handler is attached,
    /// the null check makes it do nothing.
    /// </summary>
    public void OnPropertyChanged(string name)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
}
