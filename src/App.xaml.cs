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
            var splash = new UI.Main.SplashPage();
            // The splash page's login check can end at once (its first read of the local database
            // may finish before it is awaited) and set the next page itself; then it stays.
            if (MainPage == null)
                MainPage = splash;
            StartRefresh();
        }

        /// <summary>
        /// Reloads halls, tables and sales every variableTimer seconds, read anew each round, while a
        /// user is logged in (stored on the device).
        /// </summary>
        private async void StartRefresh()
        {
            while (true)
            {
                // A zero interval (the setting left empty) would reload without pause, so one second is the least.
                await Task.Delay(TimeSpan.FromSeconds(Math.Max(variableTimer, 1)));
                try
                {
                    if (await databaseLocal.GetUserData() != null)
                    {
                        RestAPI.LoadRefresh();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
