/*
 * Converts a list's height into a bottom margin that fills the space below a fixed 437-unit block,
 * keeping a 10-unit gap. The conversion is one-way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Diagnostics.CodeAnalysis;

namespace BelneLia.RensaVex
{
    // Disable spell check since it's complaining almost everywhere in this wpf class
    [SuppressMessage("Microsoft.Spelling", "*")]
    public class BlankItemHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double heightLeft = 0;
            if (value is double)
            {
                // Only a double input gets here. Any other value, including null, leaves
                // heightLeft at 0 and yields a zero margin.
                double listHeight = ((double?)value).Value;
                double itemHeight = 437;
                double blankHeight = listHeight - itemHeight;
                // For a list height of 500, blankHeight is 63 and the bottom margin is 53. For
                // 445, blankHeight is 8, which is not above 10, so the margin stays 0.
                if (blankHeight > 10)
                {
                    heightLeft = blankHeight - 10;
                }
            }
            return new Thickness(0, 0, 0, heightLeft);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding must be one-way, because converting back always throws.
            throw new NotSupportedException();
        }
    }
}
