/*
 * Keeps a grid and its top label in step with the control's own enabled flag. The IsEnabled
 * wrapper reads and writes a dependency property, and WPF calls IsEnabledChanged whenever the
 * stored value changes; that callback copies the new value onto gridControl and labelTop. A
 * read-only flag is stored the same way through IsReadOnly.
 */
using System.Windows;
using DevExpress.Xpf.Grid;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaction logic for CustomFileAttributeControl.xaml.
    /// </summary>
    public partial class CustomFileAttributeControl
    {
        public static readonly DependencyProperty IsEnabledProperty =
           DependencyProperty.RegisterAttached(
               "IsEnabled",
               typeof(bool),
               typeof(CustomFileAttributeControl),
               new PropertyMetadata(IsEnabledChanged));

        public static readonly DependencyProperty IsReadonlyProperty =
            DependencyProperty.RegisterAttached(
                "IsReadOnly",
                typeof(bool),
                typeof(CustomFileAttributeControl),
                new PropertyMetadata(IsReadOnlyChanged));

        /// <summary>
        /// Initializes a new instance of the CustomFileAttributeControl class.
        /// </summary>
        public CustomFileAttributeControl()
        {
            // InitializeComponent has to run first, because setting the enabled flag below fires
            // IsEnabledChanged, which reaches into gridControl and labelTop; before this call
            // those fields are still null.
            InitializeComponent();
            // The registered metadata gives no default, so the property starts at false; storing
            // true is therefore a change and pushes the enabled state to the grid and label right
            // away.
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
            // The cast throws if the attached property is set on an element of any other type.
            var fileAttributeControl = (CustomFileAttributeControl)d;
            bool isEnabled = (bool)e.NewValue;

            fileAttributeControl.gridControl.IsEnabled = isEnabled;
            fileAttributeControl.labelTop.IsEnabled = isEnabled;
        }

        private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fileAttributeControl = (CustomFileAttributeControl)d;
            bool isReadOnly = (bool)e.NewValue;
        }
    }
}
