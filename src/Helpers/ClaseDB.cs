/*
 * Declares an empty internal class with no members or behavior.
 */
using SQLite;
using Newtonsoft.Json;

namespace RestaurantMAUI.Helpers;

class ClaseDB
{
 
}
