// Stand-in for the host dialog framework's controls: text box, OK/Cancel/Help buttons, combo box with button and the validating base control.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged;

namespace torneTec.SystemDesk.DialogFoundationWPF.Controls
{
    /// <summary>
    /// A text box of the dialogs.
    /// </summary>
    public class TextBoxControl : TextBox
    {
    }

    /// <summary>
    /// The OK, Cancel and Help buttons of a dialog, bound to the DataContext's OkCommand, CancelCommand and HelpCommand.
    /// </summary>
    public class OkCancelHelpButtonControl : UserControl
    {
        /// <summary>Creates the buttons.</summary>
        public OkCancelHelpButtonControl()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            panel.Children.Add(CreateButton("OK", "OkCommand", true));
            panel.Children.Add(CreateButton("Cancel", "CancelCommand", false));
            panel.Children.Add(CreateButton("Help", "HelpCommand", false));
            Content = panel;
        }

        private static ButtonBase CreateButton(string text, string command, bool isDefault)
        {
            var button = new System.Windows.Controls.Button { Content = text, IsDefault = isDefault, MinWidth = 75, Margin = new Thickness(4) };
            button.SetBinding(ButtonBase.CommandProperty, command);
            return button;
        }
    }

    /// <summary>
    /// A combo box with a button next to it; reports a new selection through SelectionChanged.
    /// </summary>
    public class ComboBoxButtonControl : UserControl
    {
        private readonly ComboBox comboBox = new ComboBox();
        private readonly System.Windows.Controls.Button button = new System.Windows.Controls.Button { Content = "New", Margin = new Thickness(4, 0, 0, 0) };

        /// <summary>Creates the control.</summary>
        public ComboBoxButtonControl()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(button, Dock.Right);
            panel.Children.Add(button);
            panel.Children.Add(comboBox);
            Content = panel;
            comboBox.SelectionChanged += (sender, e) =>
                SelectionChanged?.Invoke(this, new FocusedRowChangedEventArgs(e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null, comboBox.SelectedItem));
        }

        /// <summary>Raised when the selected item changes; NewRow is the new item.</summary>
        public event FocusedRowChangedEventHandler SelectionChanged;

        /// <summary>Gets or sets the command of the button.</summary>
        public ICommand ButtonCommand
        {
            get { return button.Command; }
            set { button.Command = value; }
        }

        /// <summary>Gets or sets the items of the combo box.</summary>
        public IEnumerable ItemSource
        {
            get { return comboBox.ItemsSource; }
            set { comboBox.ItemsSource = value; }
        }

        /// <summary>Gets or sets the selected item.</summary>
        public object SelectedItem
        {
            get { return comboBox.SelectedItem; }
            set { comboBox.SelectedItem = value; }
        }
    }

    /// <summary>
    /// How ValidationDataBaseControl checks a value.
    /// </summary>
    public enum ValueTypes
    {
        /// <summary>Any text.</summary>
        AsString,

        /// <summary>An unsigned integer.</summary>
        AsUnsignedInteger,

        /// <summary>A signed integer.</summary>
        AsSignedInteger,

        /// <summary>An absolute time, as a signed integer.</summary>
        AsAbsoluteTime,

        /// <summary>A single-precision number.</summary>
        AsFloat,

        /// <summary>A double-precision number.</summary>
        AsDouble
    }

    /// <summary>
    /// Base of the validating input controls: checks an editor's value against ValueType, MinValue and MaxValue and
    /// sets or removes the error of the bound view-model property.
    /// </summary>
    public class ValidationDataBaseControl : UserControl
    {
        /// <summary>Whether an empty value is valid.</summary>
        public static readonly DependencyProperty IsNullableProperty =
            DependencyProperty.Register("IsNullable", typeof(bool), typeof(ValidationDataBaseControl));

        /// <summary>Gets or sets how values are checked.</summary>
        public virtual ValueTypes ValueType { get; set; }

        /// <summary>Gets or sets the smallest valid number.</summary>
        public double MinValue { get; set; } = double.MinValue;

        /// <summary>Gets or sets the largest valid number.</summary>
        public double MaxValue { get; set; } = double.MaxValue;

        /// <summary>Gets or sets whether "infinity" is a valid float.</summary>
        public bool AsFloatAllowInfinity { get; set; }

        /// <summary>Gets or sets whether "NaN" is a valid float.</summary>
        public bool AsFloatAllowNaN { get; set; }

        /// <summary>Gets or sets the view model that receives the errors.</summary>
        public IDataErrorInfo ViewModelDataError { get; set; }

        /// <summary>Gets the view-model binding paths, keyed by the control's property names.</summary>
        public IDictionary<string, string> ViewModelBindingPathDict { get; } = new Dictionary<string, string>();

        /// <summary>Sets the error of every registered binding path.</summary>
        public virtual void AddValidationErrorToViewModel(ValidationEventArgs e, string errorMessage)
        {
            foreach (string bindingPath in ViewModelBindingPathDict.Values)
            {
                AddErrorToViewModel(bindingPath, errorMessage);
            }
        }

        /// <summary>Removes the error of every registered binding path.</summary>
        public virtual void RemoveValidationErrorFromViewModel(ValidationEventArgs e)
        {
            foreach (string bindingPath in ViewModelBindingPathDict.Values)
            {
                RemoveErrorFromViewModel(bindingPath);
            }
        }

        /// <summary>Checks the editor's value; marks it invalid and sets the view-model error, or removes the error.</summary>
        protected void Validate(object sender, ValidationEventArgs e)
        {
            string error = Check(e.Value);
            if (error == null)
            {
                RemoveValidationErrorFromViewModel(e);
                return;
            }

            e.IsValid = false;
            e.SetError(error);
            AddValidationErrorToViewModel(e, error);
        }

        /// <summary>Registers the view-model binding path of a control property.</summary>
        protected void AddErrorProperty(string propertyName, string bindingPath)
        {
            ViewModelBindingPathDict[propertyName] = bindingPath;
        }

        /// <summary>Sets an error on a view-model property.</summary>
        protected void AddErrorToViewModel(string bindingPath, string errorMessage)
        {
            (ViewModelDataError as BasePropertyChanged)?.AddError(bindingPath, errorMessage, Severity.Error);
        }

        /// <summary>Removes the error of a view-model property.</summary>
        protected void RemoveErrorFromViewModel(string bindingPath)
        {
            (ViewModelDataError as BasePropertyChanged)?.DeleteError(bindingPath);
        }

        private string Check(object value)
        {
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(text))
            {
                return (bool)GetValue(IsNullableProperty) ? null : "A value is required.";
            }

            bool integral = ValueType == ValueTypes.AsUnsignedInteger || ValueType == ValueTypes.AsSignedInteger || ValueType == ValueTypes.AsAbsoluteTime;
            bool floating = ValueType == ValueTypes.AsFloat || ValueType == ValueTypes.AsDouble;
            if (!integral && !floating)
            {
                return null;
            }

            if (floating && ((AsFloatAllowInfinity && text.ToLowerInvariant() == "infinity") || (AsFloatAllowNaN && text == "NaN")))
            {
                return null;
            }

            double number;
            if (!double.TryParse(text, integral ? NumberStyles.Integer : NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return "'" + text + "' is not a valid " + (integral ? "integer." : "number.");
            }

            return number < MinValue || number > MaxValue ? "The value must lie between " + MinValue + " and " + MaxValue + "." : null;
        }
    }
}
