/*
 * Provides two binding converters from bool: one to a Visibility value and one to a brush. Any
 * input that is not a bool gives null.
 */
using CymeLio.Model;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace CymeLio.Helpers
{
    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Both values can be set, for example from XAML, to use Hidden instead of Collapsed.
        /// </summary>
        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }

        public VisibilityConverter()
        {
            TrueValue = Visibility.Visible;
            FalseValue = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool)) return null;
            return (bool)value ? TrueValue : FalseValue;
        }

        /// <summary>
        /// Maps back only values equal to TrueValue or FalseValue; anything else gives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (Object.Equals(value, TrueValue)) return true;
            if (Object.Equals(value, FalseValue)) return false;
            return null;
        }
    }

    [ValueConversion(typeof(Boolean), typeof(Visibility))]
    public class BoolButtonBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Defaults to gray for false and red for true.
        /// </summary>
        public SolidColorBrush BackgroundInactive { get; set; }
        public SolidColorBrush BackgroundActive { get; set; }
        
        public BoolButtonBackgroundColorConverter()
        {
            BackgroundInactive = new SolidColorBrush(Colors.Gray);
            BackgroundActive = new SolidColorBrush(Colors.Red);
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is bool)) return null;
            return (bool)value ? BackgroundActive : BackgroundInactive;
        }

        /// <summary>
        /// Works one way only; converting back throws NotSupportedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
