/*
 * Maps a 0–100 percentage to the 0–1 fraction that a ProgressBar takes.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelraVex.Converters
{
    public class ValueProgressBarConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double: 45.0 becomes 0.45, while an int or null fails the
            // cast.
            return (double)value / 100.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new NotImplementedException();
        }
    }
}
