/*
 * Turns an enumerable of BonData items into the sum of their ValoareFinala, returned as a boxed
 * double for one-way binding.
 */
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.DataSource.Extensions;
using System.Collections;
using System.Globalization;

namespace RestaurantMAUI.Helpers
{
    public class ConverterGroup : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double total = 0.0;
            IEnumerable obj = value as IEnumerable;

            // A null or non-enumerable value gives 0.0, and items with 12.5 and 7.5 give 20.0.
            if (obj != null)
            {
                List<object> list = obj.ToList<object>().ToList();
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Each item is expected to be a BonData.
                        var bonData = list[i] as BonData;
                        total += bonData.ValoareFinala;
                    }
                }
            }
            return total;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        CultureInfo culture)
        {
            // Converting back is refused, so the binding must be one-way.
            throw new NotSupportedException();
        }
    }
}
