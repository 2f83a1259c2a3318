/*
 * Value converter that sums ValoareFinala, the line total after discount, over a bound
 * ObservableCollection<BonData>. A null value displays as an empty string, and converting back
 * throws NotSupportedException.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;

namespace RestaurantMAUI.Helpers
{
    public class SumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value is null)
                return string.Empty;
            double totalBill = 0;
            var ordersData = value as ObservableCollection<BonData>;
            foreach (var vOrders in ordersData)
            {
                totalBill += vOrders.ValoareFinala;
            }
            return totalBill;
        }

        public object ConvertBack(object value, Type targetType,object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
