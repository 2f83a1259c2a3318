/*
 * An Entry subclass whose constructor adds nothing beyond the base.
 */
using Microsoft.Maui.Controls;

namespace RestaurantMAUI.Helpers;

public class BorderlessEntry : Entry
{
    public BorderlessEntry()
    {
    }
}
