using RestaurantMAUI.Helpers;

namespace RestaurantMAUI
{
    public partial class App : Application
    {
        /// <summary>
        /// The device's local database: settings and the logged-in user.
        /// </summary>
        public static DataBase databaseLocal = new DataBase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RestaurantMAUI.db3"));
        /// <summary>
        /// Seconds between two refreshes of halls, tables and sales.
        /// </summary>
        public static int variableTimer = 10;

        public App()
        {
            InitializeComponent();
            MainPage = new UI.Main.SplashPage();
        }
    }
}
