/*
 * Converts a bound value, usually an enum member, into display text for one-way WPF bindings. It
 * reads the LocalizableDescriptionAttribute on the field named by the value and falls back to the
 * member name.
 */
using System;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Converter 
{
    using System.Windows.Data;
    using Localizable;
    using System.Reflection;

    [ValueConversion(typeof(object), typeof(string))]
    public class LocalizableDescriptionEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // A value whose ToString matches no field, such as a combined flags value, leaves
                // fi null, so null is returned.
                FieldInfo fi = value.GetType().GetField(value.ToString());
                if (fi != null)
                {
                    LocalizableDescriptionAttribute[] attributes = (LocalizableDescriptionAttribute[])fi.GetCustomAttributes(typeof(LocalizableDescriptionAttribute), false);
                    if (attributes.Length > 0)
                    {
                        // An empty description falls through to the member name.
                        if (!string.IsNullOrEmpty(attributes[0].Description))
                        {
                            return attributes[0].Description;
                        }
                    }
                    return value.ToString();
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Two-way bindings that reach this call will throw.
            throw new Exception("Cant convert back");
        }
    }
}
