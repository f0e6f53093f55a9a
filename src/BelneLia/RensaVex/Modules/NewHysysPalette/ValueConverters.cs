/*
 * Value converters that derive palette layout settings from an Orientation value: the side the
 * tabs dock to, the opposite orientation, and scroll bar visibility for each axis. All of them are
 * one-way, and ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    /// <summary>
    /// Converts tab placement for the palette according to the orientation of the palette.
    /// </summary>
    public class TabPlacementConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Vertical puts the tabs on the right; horizontal or null puts them on top.
            if (value != null && (Orientation)value == Orientation.Vertical)
            {
                return Dock.Right;
            }
            return Dock.Top;
        }
        // There is no way to convert back just throw an exception.
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class NotOrientationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Swaps vertical and horizontal; null passes through as null.
            return value != null ? (object)((Orientation)value == Orientation.Vertical ? Orientation.Horizontal : Orientation.Vertical) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class PagerScrollConverter : IValueConverter
    {
        /// <summary>
        /// The parameter names the scroll axis: "horizontal" picks the horizontal axis and any
        /// other non-null text counts as vertical. Scrolling is Auto only when the axis matches the
        /// orientation, e.g. a vertical value with "vertical" gives Auto but with "horizontal"
        /// gives Disabled.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (parameter == null)//no parameter, disable both
                {
                    return ScrollBarVisibility.Disabled;
                }
                else
                {
                    if ((Orientation)value == Orientation.Vertical)
                    {
                        if (parameter.ToString() == "horizontal")
                        {
                            return ScrollBarVisibility.Disabled;
                        }
                        else
                        {
                            return ScrollBarVisibility.Auto;
                        }
                    }
                    else
                    {
                        if (parameter.ToString() == "horizontal")
                        {
                            return ScrollBarVisibility.Auto;
                        }
                        else
                        {
                            return ScrollBarVisibility.Disabled;
                        }
                    }
                }
            }
            else
            {
                return ScrollBarVisibility.Disabled;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }


    }


}
