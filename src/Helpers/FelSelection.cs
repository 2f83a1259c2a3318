/*
 * Pairs a Fel text with its FelIcon as a plain value holder, with no change notification.
 */
namespace RestaurantMAUI.Helpers
{
    public class FelSelection
    {
        public string Fel { get; set; }
        public string FelIcon { get; set; }
    }
}
