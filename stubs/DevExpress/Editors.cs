// Stand-in for DevExpress's WPF editors (BaseEdit, TextEdit, ButtonEdit, ComboBoxEdit, CheckEdit): each hosts the
// nearest WPF control, keeps its EditValue, raises EditValueChanged and Validate and shows its binding's error as its
// tooltip; a text edit keeps to its RegEx mask, a button edit shows its buttons and a combo box edit a drop-down of its
// items.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Handles <see cref="BaseEdit.EditValueChanged"/>.
    /// </summary>
    public delegate void EditValueChangedEventHandler(object sender, EditValueChangedEventArgs e);

    /// <summary>
    /// Handles <see cref="BaseEdit.Validate"/>.
    /// </summary>
    public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);

    /// <summary>
    /// The old and new edit value of an editor.
    /// </summary>
    public class EditValueChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public EditValueChangedEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>Gets the value before the change.</summary>
        public object OldValue { get; private set; }

        /// <summary>Gets the value after the change.</summary>
        public object NewValue { get; private set; }
    }

    /// <summary>
    /// The value to validate; a handler marks it invalid with <see cref="SetError"/> or <see cref="IsValid"/>.
    /// </summary>
    public class ValidationEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for a valid value.</summary>
        public ValidationEventArgs(object value)
        {
            Value = value;
            IsValid = true;
        }

        /// <summary>Gets the value being validated.</summary>
        public object Value { get; private set; }

        /// <summary>Gets or sets whether the value is valid.</summary>
        public bool IsValid { get; set; }

        /// <summary>Gets the error text, null when there is none.</summary>
        public string ErrorContent { get; private set; }

        /// <summary>Sets the error text; a text makes the value invalid, null makes it valid.</summary>
        public void SetError(string errorContent)
        {
            ErrorContent = errorContent;
            IsValid = errorContent == null;
        }
    }

    /// <summary>
    /// The kind of input mask of a <see cref="TextEdit"/>.
    /// </summary>
    public enum MaskType
    {
        /// <summary>No mask.</summary>
        None,

        /// <summary>A regular expression.</summary>
        RegEx
    }

    /// <summary>
    /// Base of the editors: hosts a WPF control as its content and keeps an edit value.
    /// </summary>
    public class BaseEdit : ContentControl
    {
        /// <summary>Identifies <see cref="EditValue"/> (binds two-way by default).</summary>
        public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(
            "EditValue",
            typeof(object),
            typeof(BaseEdit),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BaseEdit)d).OnEditValueChanged(e.OldValue, e.NewValue)));

        /// <summary>Identifies the content of the editor's current validation error, which follows the errors of its
        /// bindings, such as that of an EditValue binding with ValidatesOnDataErrors.</summary>
        private static readonly DependencyProperty BindingErrorProperty = DependencyProperty.Register(
            "BindingError",
            typeof(object),
            typeof(BaseEdit),
            new PropertyMetadata(null, (d, e) => ((BaseEdit)d).ShowBindingError(e.NewValue)));

        /// <summary>Creates the editor; tabbing goes to the hosted control, not to this one.</summary>
        public BaseEdit()
        {
            IsTabStop = false;
            SetBinding(BindingErrorProperty, new Binding { Path = new PropertyPath("(0)/ErrorContent", Validation.ErrorsProperty), RelativeSource = RelativeSource.Self });
        }

        /// <summary>Raised after <see cref="EditValue"/> changed.</summary>
        public event EditValueChangedEventHandler EditValueChanged;

        /// <summary>Raised by <see cref="DoValidate"/>, which also runs after each change of the edit value.</summary>
        public event ValidateEventHandler Validate;

        /// <summary>Gets or sets the edited value.</summary>
        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        /// <summary>Gets whether the editor is in edit mode; the stand-in has no display mode, so always true.</summary>
        public bool IsEditorActive
        {
            get { return true; }
        }

        /// <summary>Gets the error of the last validation: null when valid, else the error text (empty if none).</summary>
        public string ValidationError { get; private set; }

        /// <summary>Gets or sets the hosted control that takes the keyboard focus.</summary>
        internal UIElement Editor { get; set; }

        /// <summary>Raises <see cref="Validate"/> for the current value and keeps its outcome in <see cref="ValidationError"/>.</summary>
        public void DoValidate()
        {
            var args = new ValidationEventArgs(EditValue);
            Validate?.Invoke(this, args);
            ValidationError = args.IsValid ? null : args.ErrorContent ?? string.Empty;
        }

        /// <summary>Raises <see cref="EditValueChanged"/>, then validates.</summary>
        protected virtual void OnEditValueChanged(object oldValue, object newValue)
        {
            EditValueChanged?.Invoke(this, new EditValueChangedEventArgs(oldValue, newValue));
            DoValidate();
        }

        /// <summary>Shows the editor's current binding error as its tooltip: the text after "ErrorContent=" when the error
        /// reads "ErrorType=...;ErrorContent=...", else the error itself; without an error the tooltip is what it was
        /// before. A tooltip set locally stays in force.</summary>
        private void ShowBindingError(object error)
        {
            if (ReadLocalValue(ToolTipProperty) != DependencyProperty.UnsetValue)
            {
                return;
            }

            const string content = ";ErrorContent=";
            var text = error as string;
            var start = text != null && text.StartsWith("ErrorType=", StringComparison.Ordinal) ? text.IndexOf(content, StringComparison.Ordinal) : -1;
            if (error == null)
            {
                ClearValue(ToolTipProperty);
            }
            else
            {
                SetCurrentValue(ToolTipProperty, start < 0 ? error : text.Substring(start + content.Length));
            }
        }

        /// <summary>Passes keyboard focus on to the hosted control.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this && Editor != null)
            {
                Editor.Focus();
            }
        }
    }

    /// <summary>
    /// A text editor hosting a <see cref="TextBox"/>; its Text and EditValue are kept in step, except that a text
    /// outside a RegEx mask is refused: it does not become the edit value, and the box shows the edit value again
    /// when it loses the focus.
    /// </summary>
    public class TextEdit : BaseEdit
    {
        private readonly TextBox box = new TextBox();

        /// <summary>Creates the editor.</summary>
        public TextEdit()
        {
            Content = Editor = box;
            box.TextChanged += (s, e) =>
            {
                if (box.Text != AsText(EditValue) && FitsMask(box.Text))
                {
                    SetCurrentValue(EditValueProperty, box.Text);
                }
            };
            box.LostKeyboardFocus += (s, e) => box.Text = AsText(EditValue);
        }

        /// <summary>Gets or sets the shown text; a changed text becomes the edit value.</summary>
        public string Text
        {
            get { return box.Text; }
            set { box.Text = value; }
        }

        /// <summary>Gets or sets whether the text can only be read.</summary>
        public bool IsReadOnly
        {
            get { return box.IsReadOnly; }
            set { box.IsReadOnly = value; }
        }

        /// <summary>Gets or sets the maximum text length (0 for none).</summary>
        public int MaxLength
        {
            get { return box.MaxLength; }
            set { box.MaxLength = value; }
        }

        /// <summary>Gets or sets how the text wraps.</summary>
        public TextWrapping TextWrapping
        {
            get { return box.TextWrapping; }
            set { box.TextWrapping = value; }
        }

        /// <summary>Gets or sets the vertical scroll bar visibility.</summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return box.VerticalScrollBarVisibility; }
            set { box.VerticalScrollBarVisibility = value; }
        }

        /// <summary>Gets or sets whether Return inserts a new line.</summary>
        public bool AcceptsReturn
        {
            get { return box.AcceptsReturn; }
            set { box.AcceptsReturn = value; }
        }

        /// <summary>Gets or sets the kind of <see cref="Mask"/>.</summary>
        public MaskType MaskType { get; set; }

        /// <summary>Gets or sets the input mask: with <see cref="MaskType"/> RegEx, a pattern that a whole non-empty
        /// text must match.</summary>
        public string Mask { get; set; }

        /// <summary>Shows the new value as text, then raises the change.</summary>
        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            if (box.Text != AsText(newValue))
            {
                box.Text = AsText(newValue);
            }

            base.OnEditValueChanged(oldValue, newValue);
        }

        private static string AsText(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        private bool FitsMask(string text)
        {
            return MaskType != MaskType.RegEx || text.Length == 0 || Regex.IsMatch(text, "^(?:" + Mask + ")$");
        }
    }

    /// <summary>
    /// A text editor with buttons at the right of the text; the stand-in draws the buttons of <see cref="Buttons"/>
    /// and no default button.
    /// </summary>
    public class ButtonEdit : TextEdit
    {
        /// <summary>Creates the editor; the text box fills what the buttons leave.</summary>
        public ButtonEdit()
        {
            Content = null;
            Content = new DockPanel { Children = { Editor } };
        }

        /// <summary>Gets or sets whether the default button is shown.</summary>
        public bool AllowDefaultButton { get; set; }

        /// <summary>Gets the buttons beside the text.</summary>
        public Collection<ButtonInfo> Buttons { get; } = new Collection<ButtonInfo>();

        /// <summary>Puts <paramref name="button"/> at the right of the text, left of the buttons put there before.</summary>
        internal void AddButton(UIElement button)
        {
            DockPanel.SetDock(button, Dock.Right);
            ((DockPanel)Content).Children.Insert(0, button);
        }

        /// <summary>Draws the buttons that the markup gave.</summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            foreach (var info in Buttons)
            {
                var button = new Button { Content = "...", Focusable = false };
                button.Click += info.OnClick;
                AddButton(button);
            }
        }
    }

    /// <summary>
    /// Describes a button of a <see cref="ButtonEdit"/>.
    /// </summary>
    public class ButtonInfo
    {
        /// <summary>Raised when the button is clicked.</summary>
        public event RoutedEventHandler Click;

        internal void OnClick(object sender, RoutedEventArgs e)
        {
            Click?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A combo box editor: a <see cref="ButtonEdit"/> whose drop-down lists <see cref="ItemsSource"/>; a picked item
    /// becomes the edit value.
    /// </summary>
    public class ComboBoxEdit : ButtonEdit
    {
        /// <summary>Identifies <see cref="ItemsSource"/>.</summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxEdit));

        /// <summary>Identifies <see cref="ItemTemplate"/>.</summary>
        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ComboBoxEdit));

        /// <summary>Creates the editor with its drop-down button.</summary>
        public ComboBoxEdit()
        {
            var list = new ComboBox { Width = 18 };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ItemsSource") { Source = this });
            list.SetBinding(ItemsControl.ItemTemplateProperty, new Binding("ItemTemplate") { Source = this });
            list.DropDownClosed += (s, e) =>
            {
                if (list.SelectedItem != null && !IsReadOnly)
                {
                    SetCurrentValue(EditValueProperty, list.SelectedItem);
                }

                list.SelectedItem = null;
            };
            AddButton(list);
        }

        /// <summary>Gets or sets the items of the drop-down.</summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Gets or sets the template of the drop-down's items.</summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
    }

    /// <summary>
    /// A check box editor hosting a <see cref="CheckBox"/>; IsChecked and EditValue are kept in step.
    /// </summary>
    public class CheckEdit : BaseEdit
    {
        /// <summary>Identifies <see cref="IsChecked"/>.</summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked",
            typeof(bool?),
            typeof(CheckEdit),
            new FrameworkPropertyMetadata(false, (d, e) => ((CheckEdit)d).OnIsCheckedChanged((bool?)e.NewValue)));

        private readonly CheckBox box = new CheckBox();

        /// <summary>Creates the editor.</summary>
        public CheckEdit()
        {
            Content = Editor = box;
            box.Click += (s, e) => SetCurrentValue(IsCheckedProperty, box.IsChecked);
        }

        /// <summary>Gets or sets whether the box is ticked.</summary>
        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>Ticks the box after the new value, then raises the change.</summary>
        protected override void OnEditValueChanged(object oldValue, object newValue)
        {
            SetCurrentValue(IsCheckedProperty, newValue as bool?);
            base.OnEditValueChanged(oldValue, newValue);
        }

        private void OnIsCheckedChanged(bool? value)
        {
            box.IsChecked = value;
            SetCurrentValue(EditValueProperty, value);
        }
    }
}
