/*
 * Stores AppSettings and UtilizatoriClass records in a local SQLite file through sqlite-net's
 * async connection. The constructor opens the file and creates both tables before it returns. Each
 * table is used as a single record: the getters return the first row, or null when the table is
 * empty, and SaveUserData clears the table before it inserts.
 */
using SQLite;

namespace RestaurantMAUI.Helpers
{
    /// <summary>
    /// Gestioneaza salvarile si afisarile intr o baza de date de tip SQLite
    /// </summary>
    public class DataBase
    {
        private readonly SQLiteAsyncConnection database;

        #region Constructors
        public DataBase(string dbPath)
        {
            try
            {
                database = new SQLiteAsyncConnection(dbPath);
                // Wait blocks until each table exists. Errors are only printed and never rethrown,
                // so construction still returns.
                database.CreateTableAsync<AppSettings>().Wait();
                database.CreateTableAsync<UtilizatoriClass>().Wait();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region Metode: Selectare / Editare / Salvare / Stergere
        public Task<AppSettings> GetAppSettings()
        {
            return database.Table<AppSettings>().FirstOrDefaultAsync();
        }
        public async Task<int> SaveAppSettings(AppSettings item)
        {
            try
            {
                // An IDMobile above 0 calls UpdateAsync, while 0 or a negative value inserts a new
                // row. The result is the number of rows affected, or 0 when an exception is
                // caught.
                if (item.IDMobile > 0)
                {
                    return await database.UpdateAsync(item);

                }
                else
                {
                    return await database.InsertAsync(item);
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
        public async Task<bool> DeleteAllAppSettings()
        {
            try
            {
                var items = await database.Table<AppSettings>().ToListAsync();

                // Rows are deleted one at a time. If one delete fails, rows already deleted stay
                // gone and false is returned.
                foreach (var item in items)
                {
                    await database.DeleteAsync(item);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        public Task<UtilizatoriClass> GetUserData()
        {
            return database.Table<UtilizatoriClass>().FirstOrDefaultAsync();
        }
        public async Task<int> ReSaveUserData(UtilizatoriClass item)
        {
            // Uses the same update-or-insert rule as SaveAppSettings, but has no catch, so
            // database errors reach the caller.
            if (item.IDMobile > 0)
            {
                return await database.UpdateAsync(item);

            }
            else
            {
                return await database.InsertAsync(item);
            }
        }
        public async Task<int> SaveUserData(UtilizatoriClass item)
        {
            try
            {
                var items = await database.Table<UtilizatoriClass>().ToListAsync();

                // Failures while clearing the table are swallowed and the insert still runs, so
                // old rows may remain beside the new one.
                foreach (var d in items)
                {
                    await database.DeleteAsync(d);
                }
            }
            catch
            {
            }
            return await database.InsertAsync(item);
        }
        public async Task<bool> DeleteUserData()
        {
            try
            {
                var items = await database.Table<UtilizatoriClass>().ToListAsync();

                foreach (var item in items)
                {
                    await database.DeleteAsync(item);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
