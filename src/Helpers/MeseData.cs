/*
 * Holds one display record for data binding. Each public property stores into a private
 * auto-property and raises PropertyChanged with its own name on every set. SaliData follows the
 * same pattern with nearly the same members.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RestaurantMAUI.Helpers;

public class MeseData : INotifyPropertyChanged
{
    int id { get; set; } 
    string cod { get; set; }
    double total { get; set; } 
    string denumire { get; set; }
    int culoare { get; set; } 
    Color culoareHEX { get; set; }
    int sala { get; set; }
    int utilizator { get; set; }
    bool activ { get; set; } 
    bool ocupat { get; set; } 
    string bgImage { get; set; }
    public int ID { get => id; set { id = value; OnPropertyChanged("ID"); } }
    public string Cod { get => cod; set { cod = value; OnPropertyChanged("Cod"); }}
    public string Denumire { get => denumire; set { denumire = value; OnPropertyChanged("Denumire"); } }
    public double Total { get => total; set { total = value; OnPropertyChanged("Total"); } }
    public int Culoare { get => culoare; set { culoare = value; OnPropertyChanged("Culoare"); } }
    /// <summary>
    /// CuloareHEX is kept apart from Culoare, and setting one leaves the other unchanged, so
    /// callers must set both to keep them in step.
    /// </summary>
    public Color CuloareHEX { get => culoareHEX; set { culoareHEX = value; OnPropertyChanged("CuloareHEX"); } }
    public bool Activ { get => activ; set { activ = value; OnPropertyChanged("Activ"); } }
    public int Sala { get => sala; set { sala = value; OnPropertyChanged("Sala"); } }
    public bool Ocupat { get => ocupat; set { ocupat = value; OnPropertyChanged("Ocupat"); } }
    public string BGImage { get => bgImage; set { bgImage = value; OnPropertyChanged("BGImage"); }}
    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Raises the event only when a handler is attached; the name passed must match the property's
    /// spelling for a binding to refresh.
    /// </summary>
    public void OnPropertyChanged(string name)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(name));
    }
}
