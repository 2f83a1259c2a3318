/*
 * Holds one display record for data binding. Each public property stores into a private
 * auto-property and raises PropertyChanged under its own name on every set, including when the
 * value is unchanged. It mirrors MeseData, but its colour property is spelled CuloareHex rather
 * than CuloareHEX, so bindings shared between the two types must use the matching case.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RestaurantMAUI.Helpers;

public class SaliData : INotifyPropertyChanged
{
    int id { get; set; }
    string cod { get; set; }
    string denumire { get; set; }
    string bgImage { get; set; }
    int culoare { get; set; }
    Color culoareHex { get; set; }
    double total { get; set; }
    bool ocupat { get; set; }
    bool activ { get; set; }
    public int ID { get => id; set { id = value; OnPropertyChanged("ID"); } }
    public string Cod { get => cod; set { cod = value; OnPropertyChanged("Cod"); } }
    public string Denumire { get => denumire; set { denumire = value; OnPropertyChanged("Denumire"); } }
    public string BGImage { get => bgImage; set { bgImage = value; OnPropertyChanged("BGImage"); }}
    public int Culoare { get => culoare; set { culoare = value; OnPropertyChanged("Culoare"); } }
    /// <summary>
    /// Culoare and CuloareHex are stored separately, and neither setter updates the other.
    /// </summary>
    public Color CuloareHex { get => culoareHex; set { culoareHex = value; OnPropertyChanged("CuloareHex"); } }
    public double Total { get => total; set { total = value; OnPropertyChanged("Total"); } }
    public bool Ocupat { get => ocupat; set { ocupat = value; OnPropertyChanged("Ocupat"); } }
    public bool Activ { get => activ; set { activ = value; OnPropertyChanged("Activ"); } }
    public event PropertyChangedEventHandler PropertyChanged;
    public void OnPropertyChanged(string name)
    {
        if (PropertyChanged != null)
            PropertyChanged(this, new PropertyChangedEventArgs(name));
    }

}
