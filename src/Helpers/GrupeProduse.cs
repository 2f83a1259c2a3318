/*
 * Holds one GrupeProduse record as bindable state. Each public setter stores the value and raises
 * PropertyChanged with the property's name, even when the value is unchanged.
 */
using System.ComponentModel;

namespace RestaurantMAUI.Helpers
{
    public class GrupeProduse : INotifyPropertyChanged
    {
        #region Variables
        int id { get; set; }
        string cod { get; set; }
        string denumire { get; set; }
        bool estePreparat { get; set; }
        string icon { get; set; }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// ArticoleProduse.GrupaProduse is a separate int, and this class keeps no link between it
        /// and ID.
        /// </summary>
        public int ID { get => id; set { id = value; OnPropertyChanged(nameof(ID)); } }
        public string Cod { get => cod; set { cod = value; OnPropertyChanged(nameof(Cod)); } }
        public string Denumire { get => denumire; set { denumire = value; OnPropertyChanged(nameof(Denumire)); } }
        public bool EstePreparat { get => estePreparat; set { estePreparat = value; OnPropertyChanged(nameof(EstePreparat)); } }
        public string Icon { get => icon; set { icon = value; OnPropertyChanged(nameof(Icon)); } }

        public void OnPropertyChanged(string name)
        {
            // The event is null when there are no subscribers, and then nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
