/*
 * Change callbacks for the control's dependency properties, plus handlers for its inner DevExpress
 * text editor. Each static callback casts the target to FormulaLanguageControl and copies the new
 * value onto XAML children: label and column widths, right-hand label, length limit, wrapping,
 * read-only and enabled state. ValueTypeChanged picks a numeric range and a regular-expression
 * input mask for each value type. InternalValidate lets base validation run only while the
 * control's own IsEnabled is true.
 */
namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using torneTec.SystemDesk.DialogFoundationWPF.Controls;
  using DevExpress.Xpf.Editors;

  /// <summary>
  /// Interaction logic for FormulaLanguageControl.xaml
  /// </summary>
  public partial class FormulaLanguageControl : ValidationDataBaseControl
  {
    #region Methods - Public

    private static void LabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      if (e.NewValue == null)
      {
        // if no label, collapse first column
        control.labelItem.Text = string.Empty;
        control.labelColumn.Width = new GridLength(0);
      }
      else
      {
        // if there is a label display it and adapt columnwidth to content
        control.labelItem.Text = (string)e.NewValue;
        // Star sizing fills the remaining space and replaces any fixed width from LabelWidth.
        // Whichever of Label and LabelWidth changes last decides the column width.
        control.labelColumn.Width = new GridLength(1, GridUnitType.Star);
      }
    }

    private static void LabelWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      // set width if there is one
      if (e.NewValue != null)
      {
        // An absolute width, e.g. 120 gives a fixed 120-unit column, replacing the star or zero
        // width set by LabelChanged.
        control.labelColumn.Width = new GridLength((double)e.NewValue);
      }
    }

    private static void TextBoxWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      // set width if there is one
      if (e.NewValue != null)
      {
        control.textBoxColumn.Width = new GridLength((double)e.NewValue);
        // The text-box column takes the fixed width and the stretch column absorbs the leftover
        // space, so the box no longer grows with the control.
        control.stretchColumn.Width = new GridLength(1, GridUnitType.Star);
        // E.g. a width of 150 gives a 144-wide box, left-aligned in its column.
        control.textBox.Width = (double)e.NewValue - 6; // default margin - problem with datetimeedit control
        control.textBox.HorizontalAlignment = HorizontalAlignment.Left;
      }
    }

    private static void LabelRightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      if (e.NewValue == null)
      {
        // if no label, collapse first column
        control.labelItemRight.Content = string.Empty;
        control.labelItemRight.Margin = new Thickness(0);
        control.labelItemRight.Width = 0;
      }
      else
      {
        // if there is a label display it and adapt columnwidth to content
        control.labelItemRight.Content = e.NewValue;
        control.labelItemRight.Margin = new Thickness(0, 5, 3, 3);
        // A NaN width lets the label size itself to its content.
        control.labelItemRight.Width = double.NaN;
      }
    }

    private static void MaxTextLengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;
      if (e.NewValue is int)
      {
        control.textBox.MaxLength = (int)e.NewValue;
      }
    }

    private static void MultiLineChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      // False switches the box back to single-line input.
      bool multiLine = (bool)e.NewValue;
      // True turns on wrapping, top-aligned text, a visible vertical scroll bar, and Enter
      // inserting new lines.
      control.textBox.TextWrapping = multiLine ? TextWrapping.Wrap : TextWrapping.NoWrap;
      control.textBox.VerticalContentAlignment = multiLine ? VerticalAlignment.Top : VerticalAlignment.Center;
      control.textBox.VerticalScrollBarVisibility = multiLine ? ScrollBarVisibility.Visible : ScrollBarVisibility.Hidden;
      control.textBox.AcceptsReturn = multiLine;
    }

    private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;
      control.textBox.IsReadOnly = (bool)e.NewValue;
    }

    private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;
      bool value = (bool)e.NewValue;
      control.textBox.IsEnabled = value;
      control.labelItem.IsEnabled = value;
      // Re-enabling runs DoValidate at once, because InternalValidate skipped base validation
      // while the control was disabled.
      if (value)
      {
        control.textBox.DoValidate();
      }
    }

    private static void ValueTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      FormulaLanguageControl control = (FormulaLanguageControl)d;

      // Store the chosen type.
      control.ValueType = (ValueTypes)e.NewValue;

      // Setup validation masks and ranges.
      switch (control.ValueType)
      {
        // Accepts 0 or digits without a leading zero: "42" passes, while "042" and "-1" do not.
        case ValueTypes.AsUnsignedInteger:
          control.MinValue = UInt64.MinValue;
          control.MaxValue = UInt64.MaxValue;
          control.textBox.MaskType = MaskType.RegEx;
          control.textBox.Mask = @"(0|[1-9][0-9]*)";
          break;
        // A sign is allowed only on non-zero values: "-7" and "+7" pass, "-0" does not.
        case ValueTypes.AsSignedInteger:
          control.MinValue = Int64.MinValue;
          control.MaxValue = Int64.MaxValue;
          control.textBox.MaskType = MaskType.RegEx;
          control.textBox.Mask = @"(0|[-+]?[1-9][0-9]*)";
          break;
        // Uses the same whole-number mask and Int64 range as AsSignedInteger.
        case ValueTypes.AsAbsoluteTime:
          control.MinValue = Int64.MinValue;
          control.MaxValue = Int64.MaxValue;
          control.textBox.MaskType = MaskType.RegEx;
          control.textBox.Mask = @"(0|[-+]?[1-9][0-9]*)";
          break;
        // Optional sign, optional digits followed by a dot, then digits and an optional exponent:
        // "-1.5e3" and "7" pass, while ".5" and "1." fail.
        case ValueTypes.AsFloat:
          control.MinValue = Single.MinValue;
          control.MaxValue = Single.MaxValue;
          control.textBox.MaskType = DevExpress.Xpf.Editors.MaskType.RegEx;
          control.textBox.Mask = @"([-+]?([0-9]+[.])?[0-9]+([eE][-+]?[0-9]+)?)";
          // Each allowed word is appended as another alternative, so with both flags set the mask
          // ends "|(infinity)|(NaN)".
          if (control.AsFloatAllowInfinity)
          {
            control.textBox.Mask += @"|(infinity)";
          }

          if (control.AsFloatAllowNaN)
          {
            control.textBox.Mask += @"|(NaN)";
          }

          break;
        // Same mask and flags as AsFloat; only the range changes, to Double.
        case ValueTypes.AsDouble:
          control.MinValue = Double.MinValue;
          control.MaxValue = Double.MaxValue;
          control.textBox.MaskType = DevExpress.Xpf.Editors.MaskType.RegEx;
          control.textBox.Mask = @"([-+]?([0-9]+[.])?[0-9]+([eE][-+]?[0-9]+)?)";
          if (control.AsFloatAllowInfinity)
          {
            control.textBox.Mask += @"|(infinity)";
          }

          if (control.AsFloatAllowNaN)
          {
            control.textBox.Mask += @"|(NaN)";
          }

          break;
        // Any other value type turns masking off and leaves MinValue and MaxValue as they were.
        default:
          control.textBox.MaskType = MaskType.None;
          break;
      }
    }


    /// <summary>
    /// Called if the value has changed.
    /// </summary>
    /// <param name="d">The d.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private static void ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    /// <summary>
    /// Handles the EditValueChanged event of the textBox control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="DevExpress.Xpf.Editors.EditValueChangedEventArgs"/> instance containing the event data.</param>
    private void textBox_EditValueChanged(object sender, EditValueChangedEventArgs e)
    {
      // Writes the editor's new value into Text as a string, and null becomes empty.
      textBox.Text = e.NewValue != null ? e.NewValue.ToString() : string.Empty;
    }

    /// <summary>
    /// Internals the validate.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="DevExpress.Xpf.Editors.ValidationEventArgs"/> instance containing the event data.</param>
    private void InternalValidate(object sender, ValidationEventArgs e)
    {
      // Reads this control's own IsEnabled, not the inherited UIElement one, and skips base
      // validation while it is false.
      if (this.IsEnabled)
      {
        base.Validate(sender, e);
      }
    }

    #endregion // Methods - Public
  }
}
