/*
 * A labelled editor for a value made of a factor text box and a cse code combo box. Dependency
 * properties set its label, enabled and read-only state, and each change callback copies the new
 * value straight onto the inner controls. Several callbacks write the same inner control, so the
 * latest write decides. When the data context becomes a BasePropertyChanged, the binding paths of
 * CseCode and CseCodeFactor are registered with it. Later validation errors are then added to or
 * removed from both paths together.
 */
using torneTec.SystemDesk.DialogFoundationWPF.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Data;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using System.Windows.Controls;
using System.ComponentModel;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    public partial class MultidimensionalTimeControl : ValidationDataBaseControl
    {
        #region Dependency Properties

        /// <summary>
        /// Text for the label cell. A null value also collapses the label column, and a non-null
        /// one gives it a star width (see LabelChanged).
        /// </summary>
        public static readonly DependencyProperty LabelProperty =
          DependencyProperty.RegisterAttached("Label", typeof(string), typeof(MultidimensionalTimeControl), new PropertyMetadata(LabelChanged));

        public string Label
        {
            get
            {
                return (string)GetValue(LabelProperty);
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        /// <summary>
        /// Fixed pixel width for the label column. It overrides the star width set by Label, but a
        /// later change of Label sets the star width again.
        /// </summary>
        public static readonly DependencyProperty LabelWidthProperty =
          DependencyProperty.RegisterAttached("LabelWidth", typeof(double), typeof(MultidimensionalTimeControl), new PropertyMetadata(LabelWidthChanged));

        public double LabelWidth
        {
            get
            {
                return (double)GetValue(LabelWidthProperty);
            }
            set
            {
                SetValue(LabelWidthProperty, value);
            }
        }

        /// <summary>
        /// Factor part of the value, shown in the factor text box. Its binding path, when it has
        /// one, receives the validation errors of this control.
        /// </summary>
        public static readonly DependencyProperty CseCodeFactorProperty =
          DependencyProperty.RegisterAttached("CseCodeFactor", typeof(int?), typeof(MultidimensionalTimeControl));

        public int? CseCodeFactor
        {
            get
            {
                return ((int?)GetValue(CseCodeFactorProperty));
            }
            set
            {
                SetValue(CseCodeFactorProperty, value);
                // PropertyChanged fires only when this CLR setter is called from code. A binding
                // or SetValue writes the dependency property directly and raises no event here.
                OnPropertyChanged("CseCodeFactor");
            }
        }

        /// <summary>
        /// Unit part of the value, chosen in the cse code combo box. Like CseCodeFactor, its
        /// binding path receives this control's validation errors.
        /// </summary>
        public static readonly DependencyProperty CseCodeProperty =
          DependencyProperty.RegisterAttached("CseCode", typeof(CseCodeEnum), typeof(MultidimensionalTimeControl));

        public CseCodeEnum CseCode
        {
            get
            {
                return ((CseCodeEnum)GetValue(CseCodeProperty));
            }
            set
            {
                SetValue(CseCodeProperty, value);
                OnPropertyChanged("CseCode");
            }
        }

        /// <summary>
        /// Registered on this control under the name IsEnabled, so it is separate from the
        /// inherited UIElement.IsEnabled and only switches the three inner controls in
        /// IsEnabledChanged.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
          DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(MultidimensionalTimeControl), new PropertyMetadata(IsEnabledChanged));

        public bool IsEnabled
        {
            get
            {
                return ((bool)GetValue(IsEnabledProperty));
            }
            set
            {
                SetValue(IsEnabledProperty, value);
            }
        }

        public static readonly DependencyProperty IsReadOnlyProperty =
         DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool), typeof(MultidimensionalTimeControl), new PropertyMetadata(IsReadOnlyChanged));

        public bool IsReadOnly
        {
            get
            {
                return ((bool)GetValue(IsReadOnlyProperty));
            }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// This property and IsEnabledCseCode share OnEnabledRefreshTimeValues, which tells them
        /// apart by the registered name.
        /// </summary>
        public static readonly DependencyProperty IsEnabledCseCodeFactorProperty =
          DependencyProperty.RegisterAttached("IsEnabledCseCodeFactor", typeof(bool), typeof(MultidimensionalTimeControl), new PropertyMetadata(OnEnabledRefreshTimeValues));

        public bool IsEnabledCseCodeFactor
        {
            get
            {
                return ((bool)GetValue(IsEnabledCseCodeFactorProperty));
            }
            set
            {
                SetValue(IsEnabledCseCodeFactorProperty, value);
            }
        }

        public static readonly DependencyProperty IsEnabledCseCodeProperty =
          DependencyProperty.RegisterAttached("IsEnabledCseCode", typeof(bool), typeof(MultidimensionalTimeControl), new PropertyMetadata(OnEnabledRefreshTimeValues));

        public bool IsEnabledCseCode
        {
            get
            {
                return ((bool)GetValue(IsEnabledCseCodeProperty));
            }
            set
            {
                SetValue(IsEnabledCseCodeProperty, value);
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Starts with an empty handler, so OnPropertyChanged can invoke it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #endregion // Events

        #region Methods
        public MultidimensionalTimeControl()
        {
            this.InitializeComponent();

            // Setting IsEnabled from its default false to true runs IsEnabledChanged once and
            // enables the inner controls. IsReadOnly false equals the default, so its callback
            // does not run.
            SetValue(IsEnabledProperty, true);
            SetValue(IsReadOnlyProperty, false);

            // The binding replaces the local false value. The data context's IsReadOnly then flows
            // into IsReadOnlyChanged, and a change made on the control is written back.
            var isReadOnlyBinding = new Binding("IsReadOnly");
            isReadOnlyBinding.Mode = BindingMode.TwoWay;
            SetBinding(IsReadOnlyProperty, isReadOnlyBinding);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private static void LabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultidimensionalTimeControl timeControl = (MultidimensionalTimeControl)d;
            // A null label empties the text and gives the column zero width. Any string, even an
            // empty one, gets a star-sized column. The callback runs only on a change, so the
            // initial null leaves the column as the XAML defines it.
            if (e.NewValue == null)
            {
                timeControl.labelItem.Text = string.Empty;
                timeControl.labelColumn.Width = new GridLength(0);
            }
            else
            {
                timeControl.labelItem.Text = (string)e.NewValue;
                timeControl.labelColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        private static void LabelWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultidimensionalTimeControl timeControl = (MultidimensionalTimeControl)d;
            // A boxed double is never null, so every new value becomes an absolute width: 120
            // gives a 120-pixel label column.
            if (e.NewValue != null)
            {
                timeControl.labelColumn.Width = new GridLength((double)e.NewValue);
            }
        }

        /// <summary>
        /// Switches the factor box, the unit combo box and the label together. IsReadOnlyChanged
        /// and IsEnabledCseCode also write the combo box state, so whichever runs last wins.
        /// </summary>
        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultidimensionalTimeControl timeControl = (MultidimensionalTimeControl)d;
            bool isEnabled = (bool)e.NewValue;
            timeControl.txtCseCodeFactor.IsEnabled = isEnabled;
            timeControl.cbbCseCode.IsEnabled = isEnabled;
            timeControl.labelItem.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Updates the factor text box and the cse code combo box when the read only state changes.
        /// </summary>
        private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultidimensionalTimeControl timeControl = (MultidimensionalTimeControl)d;
            bool isReadOnly = (bool)e.NewValue;

            // A read-only control gets a read-only factor and a disabled unit box.
            timeControl.txtCseCodeFactor.IsReadOnly = isReadOnly;
            // The factor box stays enabled but can't be edited, while the unit combo box is
            // disabled. A later IsEnabled or IsEnabledCseCode change can enable it again.
            timeControl.cbbCseCode.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Updates the enabled properties of cse code and cse code factor.
        /// </summary>
        /// <remarks>
        /// Necessary on changing source objects whose cse code is of particular
        /// significance.
        /// Note: The enabled property setters were not used for this because 
        /// changing of the enabled property may cause misfits between the option
        /// value and the set value.
        /// </remarks>
        private static void OnEnabledRefreshTimeValues(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultidimensionalTimeControl timeControl = (MultidimensionalTimeControl)d;
            bool isEnabled = (bool)e.NewValue;
            // These names must match the names registered for the two properties. Any other
            // property using this callback changes nothing.
            if (e.Property.Name.Equals("IsEnabledCseCodeFactor"))
            {
                timeControl.txtCseCodeFactor.IsEnabled = isEnabled;
            }

            if (e.Property.Name.Equals("IsEnabledCseCode"))
            {
                timeControl.cbbCseCode.IsEnabled = isEnabled;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Registers the bound view model properties for error reporting when the data context changes.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a BasePropertyChanged data context takes part in error reporting. For any other
            // context, or null, nothing is registered and ViewModelDataError keeps its earlier
            // value.
            if (((UserControl)sender).DataContext != null && ((UserControl)sender).DataContext is BasePropertyChanged)
            {
                ViewModelDataError = ((BasePropertyChanged)((UserControl)sender).DataContext);

                // Each binding path is registered under the control property's name. For example,
                // CseCodeFactor bound with Path TimeoutFactor registers CseCodeFactor with
                // TimeoutFactor. A property without a binding, or a binding without a path, is
                // skipped.
                BindingExpression binding = GetBindingExpression(CseCodeProperty);
                if (binding != null && binding.ParentBinding.Path != null)
                {
                    AddErrorProperty("CseCode", binding.ParentBinding.Path.Path);
                }
                binding = GetBindingExpression(CseCodeFactorProperty);
                if (binding != null && binding.ParentBinding.Path != null)
                {
                    AddErrorProperty("CseCodeFactor", binding.ParentBinding.Path.Path);
                }
            }
        }

        /// <summary>
        /// Adds a validation error to the view model.
        /// </summary>
        /// <param name="e">The event args.</param>
        /// <param name="errorMessage">The error message.</param>
        public override void AddValidationErrorToViewModel(ValidationEventArgs e, string errorMessage)
        {
            // After the base handling, the same message is added under both bound paths, so an
            // error on either editor marks both view model properties.
            base.AddValidationErrorToViewModel(e, errorMessage);
            BindingExpression binding = GetBindingExpression(CseCodeProperty);
            if (binding != null && binding.ParentBinding.Path != null)
            {
                AddErrorToViewModel(binding.ParentBinding.Path.Path, errorMessage);
            }

            binding = GetBindingExpression(CseCodeFactorProperty);
            if (binding != null && binding.ParentBinding.Path != null)
            {
                AddErrorToViewModel(binding.ParentBinding.Path.Path, errorMessage);
            }
        }

        /// <summary>
        /// Removes a validation error from the view model.
        /// </summary>
        /// <param name="e">The event args.</param>
        public override void RemoveValidationErrorFromViewModel(ValidationEventArgs e)
        {
            // Mirrors AddValidationErrorToViewModel: the base removal runs first, then the error
            // is cleared from both bound paths, whichever editor raised it.
            base.RemoveValidationErrorFromViewModel(e);

            BindingExpression binding = GetBindingExpression(CseCodeProperty);
            if (binding != null && binding.ParentBinding.Path != null)
            {
                RemoveErrorFromViewModel(binding.ParentBinding.Path.Path);
            }

            binding = GetBindingExpression(CseCodeFactorProperty);
            if (binding != null && binding.ParentBinding.Path != null)
            {
                RemoveErrorFromViewModel(binding.ParentBinding.Path.Path);
            }
        }

        #endregion Event Handlers

        #endregion
      
        
    }
}
