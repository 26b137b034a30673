/*
 * Validates the value of a DevExpress BaseEdit against a numeric type given through the attached
 * DataType property. Setting the type from null hooks the editor's Validate event, and clearing it
 * unhooks it. On each validation the value's text is parsed as that type. Success clears the error
 * on the event and on the editor's ViewModel under the key Value; failure sets a message naming
 * the type's MinValue and MaxValue in both places and marks the value invalid. A null DataType or
 * a type outside the five handled ones leaves the event as it is.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Editors;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  public class MinMaxErrorBehaviour
  {
    #region DataType
    public static DependencyProperty DataTypeProperty =
       DependencyProperty.RegisterAttached(
           "DataType",
           typeof(Type),
           typeof(MinMaxErrorBehaviour),
           new UIPropertyMetadata(DataTypePropertyChanged));

    public static void SetDataType(DependencyObject target, Type value)
    {
      target.SetValue(DataTypeProperty, value);
    }

    /// <summary>
    /// Only null-to-type and type-to-null changes alter the subscription; OnValidate rereads the
    /// type each time it runs.
    /// </summary>
    private static void DataTypePropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var element = target as BaseEdit;
      if (element != null)
      {
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          element.Validate += OnValidate;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          element.Validate -= OnValidate;
        }
      }
    }

    /// <summary>
    /// The checks are separate ifs, but a given type matches at most one of them, so one parse
    /// runs; a type such as decimal matches none and leaves validation untouched.
    /// </summary>
    private static void OnValidate(object sender, ValidationEventArgs validationEventArgs)
    {
      var element = sender as BaseEdit;
      if (element != null)
      {
        var dataType = (Type)element.GetValue(DataTypeProperty);
        if (dataType != null)
        {
          if (dataType == typeof(UInt32) || dataType == typeof(UInt32?))
          {
            ValidateUInt32(element, validationEventArgs);
          }
          if (dataType == typeof(Int32) || dataType == typeof(Int32?))
          {
            ValidateInt32(element, validationEventArgs);
          }
          if (dataType == typeof(float) || dataType == typeof(float?))
          {
            ValidateSingle(element, validationEventArgs);
          }
          if (dataType == typeof(double) || dataType == typeof(double?))
          {
            ValidateDouble(element, validationEventArgs);
          }
          if (dataType == typeof(Int64) || dataType == typeof(Int64?))
          {
            ValidateLong(element, validationEventArgs);
          }
        }
      }
    }
    #endregion

    #region ValidationMethod
    /// <summary>
    /// Records the out-of-range message on the event and on the editor's DataContext, which is cast
    /// to ViewModel, so any other DataContext makes the cast throw.
    /// </summary>
    private static void AddValidationError(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      // The text names the range of the data type, e.g. Int32's MinValue and MaxValue.
      var dataType = (Type)control.GetValue(DataTypeProperty);
      // A nullable such as int? has no MinValue field of its own, so it is unwrapped to its
      // underlying type first; a plain type is kept as it is.
      dataType = Nullable.GetUnderlyingType(dataType) ?? dataType;
      // MinValue and MaxValue are read by reflection and passed as the first and second format
      // arguments.
      var message = string.Format(Resources.AdvancedTab_ValueOutOfRange, dataType.GetField("MinValue").GetValue(null), dataType.GetField("MaxValue").GetValue(null));
      validationEventArgs.SetError(message);
      ((ViewModel)control.DataContext).AddValidationError("Value", message, Severity.Error);
      validationEventArgs.IsValid = false;
    }

    /// <summary>
    /// Deletes by the same key, Value, that AddValidationError uses, so a passing value clears an
    /// earlier failure.
    /// </summary>
    private static void RemoveValidationError(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      ((ViewModel)control.DataContext).DeleteValidationError("Value");
      validationEventArgs.SetError(null);
      validationEventArgs.IsValid = true;
    }

    private static void ValidateDouble(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      double value;

      // Null passes only for double?; for plain double it is an error. Any other value's text must
      // parse as a double, using the current culture as TryParse does by default.
      if (((validationEventArgs.Value == null) && ((Type)control.GetValue(DataTypeProperty) == typeof(double?)))
        || ((validationEventArgs.Value != null) && Double.TryParse(validationEventArgs.Value.ToString(), out value)))
      {
        RemoveValidationError(control, validationEventArgs);
      }
      else
      {
        AddValidationError(control, validationEventArgs);
      }
    }

    private static void ValidateSingle(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      float value;

      // Same rule as ValidateDouble, with float? as the nullable form.
      if (((validationEventArgs.Value == null) && ((Type)control.GetValue(DataTypeProperty) == typeof(float?)))
        || ((validationEventArgs.Value != null) && Single.TryParse(validationEventArgs.Value.ToString(), out value)))
      {
        RemoveValidationError(control, validationEventArgs);
      }
      else
      {
        AddValidationError(control, validationEventArgs);
      }
    }

    private static void ValidateInt32(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      int value;

      // Example: "2147483648" does not fit in Int32, so TryParse fails and the message names
      // Int32's range; "abc" gets the same message.
      if (((validationEventArgs.Value == null) && ((Type)control.GetValue(DataTypeProperty) == typeof(int?)))
        || ((validationEventArgs.Value != null) && Int32.TryParse(validationEventArgs.Value.ToString(), out value)))
      {
        RemoveValidationError(control, validationEventArgs);
      }
      else
      {
        AddValidationError(control, validationEventArgs);
      }
    }

    private static void ValidateUInt32(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      uint value;
      
      // Example: "-1" fails UInt32.TryParse, so a negative entry reports the UInt32 range.
      if (((validationEventArgs.Value == null) && ((Type)control.GetValue(DataTypeProperty) == typeof(uint?)))
        || ((validationEventArgs.Value != null) && UInt32.TryParse(validationEventArgs.Value.ToString(), out value)))
      {
        RemoveValidationError(control, validationEventArgs);
      }
      else
      {
        AddValidationError(control, validationEventArgs);
      }
    }

    private static void ValidateLong(BaseEdit control, ValidationEventArgs validationEventArgs)
    {
      long value;

      // Same rule with long?; a value past Int64's limits fails to parse and reports that range.
      if (((validationEventArgs.Value == null) && ((Type)control.GetValue(DataTypeProperty) == typeof(long?)))
        || ((validationEventArgs.Value != null) && Int64.TryParse(validationEventArgs.Value.ToString(), out value)))
      {
        RemoveValidationError(control, validationEventArgs);
      }
      else
      {
        AddValidationError(control, validationEventArgs);
      }
    }
    #endregion
  }
}
