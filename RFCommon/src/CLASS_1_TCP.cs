/*
 * WPF value converters for XAML bindings, each turning a bound value into a Visibility, an
 * opacity, a boolean or the display text for an enum. On the way back,
 * EnumDescriptionAsResourceConverter returns the value unchanged, EnabledToOpacityConverter
 * throws, and the other two return null.
 */
using System;
using System.Globalization;
using System.IO.Compression;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace RFCommon
{
    public class NumberToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                return (value == null || System.Convert.ToDouble(value) <= 0) ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                return (value == null || System.Convert.ToDouble(value) <= 0) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null; // not implemented
        }
    }

    public class EnumDescriptionAsResourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return DependencyProperty.UnsetValue;
            }
            // The enum's GetDescription text is used as the resource key. When no string resource
            // matches, that text itself is shown, and when it is null the enum's ToString name is
            // used.
            return (System.Windows.Application.Current.TryFindResource((value as Enum).GetDescription()) as string) ?? (value as Enum).GetDescription() ?? value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    public class EnabledToOpacityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Opacity starts at full, so null, true or any passed parameter gives 1 and only false
            // gives 0.5. The value must be a bool or null, or the nullable cast throws.
            double RETVAL = 1;
            if (parameter == null)
            {
                if ((bool?)value == true)
                {
                    RETVAL = 1;
                }
                if ((bool?)value == false)
                {
                    RETVAL = 0.5;
                }
            }
            return RETVAL;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class StringToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-string value gives false like null or an empty string, because the as cast
            // yields null for anything that is not a string.
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null; // not implemented
        }
    }

}
