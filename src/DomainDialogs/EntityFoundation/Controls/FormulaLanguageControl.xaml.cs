/*
 * Declares the bindable properties of a labelled text-entry control built on
 * ValidationDataBaseControl. Each dependency property has a change callback, in the companion
 * partial class, that pushes the new value onto named child elements from the XAML. The
 * constructor sets startup defaults once the XAML is loaded. A data-context handler links the
 * control to a view model that reports errors through IDataErrorInfo, and records which path Value
 * is bound to so base-class validation can look that property up.
 */
namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
  using System;
  using System.ComponentModel;
  using System.Windows;
  using System.Windows.Controls;
  using torneTec.SystemDesk.DialogFoundationWPF.Controls;
  using DevExpress.Xpf.Editors;

  /// <summary>
  /// Interaction logic for FormulaLanguageControl.xaml
  /// </summary>
  public partial class FormulaLanguageControl : ValidationDataBaseControl
  {
    #region Dependency Properties

    /// <summary>
    /// Every callback casts its target to FormulaLanguageControl, so setting one of these attached
    /// properties on any other element type throws InvalidCastException.
    /// </summary>
    public static readonly DependencyProperty LabelProperty =
      DependencyProperty.RegisterAttached("Label", typeof(string), typeof(FormulaLanguageControl), new PropertyMetadata(LabelChanged));

    public static readonly DependencyProperty LabelWidthProperty =
      DependencyProperty.RegisterAttached("LabelWidth", typeof(double), typeof(FormulaLanguageControl), new PropertyMetadata(LabelWidthChanged));

    public static readonly DependencyProperty TextBoxWidthProperty =
      DependencyProperty.RegisterAttached("TextBoxWidth", typeof(double), typeof(FormulaLanguageControl), new PropertyMetadata(TextBoxWidthChanged));

    public static readonly DependencyProperty LabelRightProperty =
      DependencyProperty.RegisterAttached("LabelRight", typeof(string), typeof(FormulaLanguageControl), new PropertyMetadata(LabelRightChanged));

    public static readonly DependencyProperty IsReadOnlyProperty =
      DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool), typeof(FormulaLanguageControl), new PropertyMetadata(IsReadOnlyChanged));

    /// <summary>
    /// Hides the inherited UIElement.IsEnabledProperty with a separate property of the same name.
    /// Changing it toggles only the inner text box and left label, never the control itself, and
    /// validation follows it.
    /// </summary>
    public static new readonly DependencyProperty IsEnabledProperty =
      DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(FormulaLanguageControl), new PropertyMetadata(IsEnabledChanged));

    public static readonly DependencyProperty ValueProperty =
      DependencyProperty.RegisterAttached("Value", typeof(object), typeof(FormulaLanguageControl), new PropertyMetadata(ValueChanged));

    public static readonly DependencyProperty ValueTypeProperty =
      DependencyProperty.RegisterAttached("ValueType", typeof(ValueTypes), typeof(FormulaLanguageControl), new PropertyMetadata(ValueTypeChanged));

    public static readonly DependencyProperty MaxTextLengthProperty =
      DependencyProperty.RegisterAttached("MaxTextLength", typeof(int), typeof(FormulaLanguageControl), new PropertyMetadata(MaxTextLengthChanged));

    public static readonly DependencyProperty MultiLineProperty =
      DependencyProperty.RegisterAttached("MultiLine", typeof(bool), typeof(FormulaLanguageControl), new PropertyMetadata(MultiLineChanged));

    #endregion // Dependency Properties

    #region Constructor

    public FormulaLanguageControl()
    {
      // InitializeComponent must run first, because the SetValue calls below fire callbacks that
      // touch textBox and labelItem, and those exist only after the XAML is loaded.
      this.InitializeComponent();
      this.SetValue(ValidationDataBaseControl.IsNullableProperty, true);
      // The bool metadata defaults to false, so setting true is a real change: IsEnabledChanged
      // runs, enables the text box and label, and triggers a first DoValidate. Setting IsReadOnly
      // to false below matches the default, so its callback does not fire.
      this.SetValue(IsEnabledProperty, true);
      this.SetValue(IsReadOnlyProperty, false);
    }

    #endregion // Constructor

    #region Properties

    public string Label
    {
      get { return (string)this.GetValue(LabelProperty); }
      set { this.SetValue(LabelProperty, value); }
    }

    public double LabelWidth
    {
      get { return (double)this.GetValue(LabelWidthProperty); }
      set { this.SetValue(LabelWidthProperty, value); }
    }

    public double TextBoxWidth
    {
      get { return (double)this.GetValue(TextBoxWidthProperty); }
      set { this.SetValue(TextBoxWidthProperty, value); }
    }

    public string LabelRight
    {
      get { return (string)this.GetValue(LabelRightProperty); }
      set { this.SetValue(LabelRightProperty, value); }
    }

    public bool IsReadOnly
    {
      get { return (bool)this.GetValue(IsReadOnlyProperty); }
      set { this.SetValue(IsReadOnlyProperty, value); }
    }

    public new bool IsEnabled
    {
      get { return (bool)this.GetValue(IsEnabledProperty); }
      set { this.SetValue(IsEnabledProperty, value); }
    }

    public object Value
    {
      get { return this.GetValue(ValueProperty); }
      set { this.SetValue(ValueProperty, value); }
    }

    /// <summary>
    /// Overrides the base ValueType so base-class logic reads this control's dependency property.
    /// Assigning it runs ValueTypeChanged, which chooses the mask and the range.
    /// </summary>
    public override ValueTypes ValueType
    {
      get { return (ValueTypes)this.GetValue(ValueTypeProperty); }
      set { this.SetValue(ValueTypeProperty, value); }
    }

    public int MaxTextLength
    {
      get { return (int)this.GetValue(MaxTextLengthProperty); }
      set { this.SetValue(MaxTextLengthProperty, value); }
    }

    public bool MultiLine
    {
      get { return (bool)this.GetValue(MultiLineProperty); }
      set { this.SetValue(MultiLineProperty, value); }
    }

    #endregion // Properties

    #region Methods - Public

    /// <summary>
    /// Checks whether the specified value is numeric; every value is accepted.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="valueType">The value type.</param>
    /// <returns>
    ///   Always <c>true</c>.
    /// </returns>
    public static bool IsNumeric(object value, ValueType valueType)
    {
      // No check is made; any value and type return true.
      return true;
    }


    /// <summary>
    /// Called when the value data context changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      // If we have an error info at our datacontext we are maybe an element of a validation configuration panel,
      // the try to use the Datacontext as validator instance (normally done by a ValidationConfiguration)
      if ((((UserControl) sender).DataContext != null) && ((UserControl) sender).DataContext is IDataErrorInfo)
      {
        // This is reached only when the new DataContext implements IDataErrorInfo. A null or any
        // other DataContext leaves the earlier error source and stored path as they were.
        this.ViewModelDataError = ((UserControl) sender).DataContext as IDataErrorInfo;

        // Save also the bindingpath for use in ValidateAndAddError
        var valueBindingExp = this.GetBindingExpression(ValueProperty);
        // For example, Value="{Binding Limit}" stores "Limit" under the key "Value". With no plain
        // Binding on Value, nothing is stored.
        if ((valueBindingExp != null) && (valueBindingExp.ParentBinding.Path != null))
        {
          this.ViewModelBindingPathDict["Value"] = valueBindingExp.ParentBinding.Path.Path;
        }
      }
    }
    #endregion // Methods - Public
  }
}
