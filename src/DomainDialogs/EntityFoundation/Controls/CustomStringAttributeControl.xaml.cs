/*
 * Mirrors the enabled state of the string attribute control onto its grid and top label. IsEnabled
 * and IsReadOnly are CLR wrappers over dependency properties, and a change to the enabled value
 * makes WPF call IsEnabledChanged, which writes the new value to gridControl and labelTop. The
 * read-only value is only stored and read back through its wrapper.
 */
using System.Windows;
using DevExpress.Xpf.Grid;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaction logic for CustomStringAttributeControl.xaml.
    /// </summary>
    public partial class CustomStringAttributeControl
    {
        public static readonly DependencyProperty IsEnabledProperty =
           DependencyProperty.RegisterAttached(
               "IsEnabled",
               typeof(bool),
               typeof(CustomStringAttributeControl),
               new PropertyMetadata(IsEnabledChanged));

        public static readonly DependencyProperty IsReadonlyProperty =
          DependencyProperty.RegisterAttached(
              "IsReadOnly",
              typeof(bool),
              typeof(CustomStringAttributeControl),
              new PropertyMetadata(IsReadOnlyChanged));

        /// <summary>
        /// Initializes a new instance of the CustomStringAttributeControl class.
        /// </summary>
        public CustomStringAttributeControl()
        {
            // Must precede the SetValue calls: the change callback for the enabled flag uses
            // gridControl and labelTop, which exist only after the XAML has been loaded here.
            InitializeComponent();
            // The default value is false, so setting true counts as a change and runs
            // IsEnabledChanged once, enabling the grid and label; the read-only false on the next
            // line matches its default and raises no callback.
            SetValue(IsEnabledProperty, true);
            SetValue(IsReadonlyProperty, false);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return (bool)GetValue(IsEnabledProperty);
            }

            set
            {
                SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this control is readonly.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(IsReadonlyProperty);
            }

            set
            {
                SetValue(IsReadonlyProperty, value);
            }
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Throws an InvalidCastException if the attached property is set on any other kind of
            // element.
            var stringAttributeControl = (CustomStringAttributeControl)d;
            bool isEnabled = (bool)e.NewValue;

            stringAttributeControl.gridControl.IsEnabled = isEnabled;
            stringAttributeControl.labelTop.IsEnabled = isEnabled;
        }

        private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stringAttributeControl = (CustomStringAttributeControl)d;
            bool isReadOnly = (bool)e.NewValue;
        }
    }
}
