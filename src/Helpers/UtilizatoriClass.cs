/*
 * A plain user record stored in SQLite under a local auto-increment IDMobile, kept separate from
 * ID; its setters raise no notification, and SplashPage fills Pin and CuloareHex after login.
 */
using SQLite;
using System.Runtime.CompilerServices;

namespace RestaurantMAUI.Helpers;

public class UtilizatoriClass
{
    [PrimaryKey, AutoIncrement]
    public int IDMobile { get; set; }
    public int ID { get; set; }
    public bool Admin { get; set; }
    public string Pin { get; set; }
    public string Cod { get; set; }
    public string Nume { get; set; }
    public int Culoare { get; set; }
    public string CuloareHex { get; set; }
    public string Eroare { get; set; }
}
