/*
 * Converts between int values and CseCodeEnum members for WPF bindings, falling back to
 * CseCodeEnum.undefined when a value does not map.
 */
namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Converters
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;

	[ValueConversion(typeof(object), typeof(int))]
	public class CseCodeValueConverter : IValueConverter
	{
		#region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
      if (value is int)
      {
        // GetName returns null for an int with no defined member, so TryParse fails and undefined
        // is returned. Non-int input, even a boxed enum member, also gives undefined.
        var name = Enum.GetName(typeof(CseCodeEnum), value);
        CseCodeEnum code;
        if (Enum.TryParse(name, out code))
        {
          return code;
        }
      }

      return CseCodeEnum.undefined;
		}

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
      CseCodeEnum parsedValue;
      // Takes the member as Convert returns it, or its name as a string; null or an unknown name
      // gives -1.
      if (Enum.TryParse(System.Convert.ToString(value), out parsedValue))
      {
        return (int)parsedValue;
      }

      return (int)CseCodeEnum.undefined;
		}

		#endregion
	}
}
