/*
 * Carries a single PrintData string, with no behavior or change notification.
 */
namespace RestaurantMAUI.Helpers
{
    public class Sender
    {
        public string PrintData { get; set; }
    }
}
