/*
 * Edits a four-part version number with four numeric up-down editors and an optional label. Each
 * editor change that parses as whole numbers replaces the Version dependency property, and because
 * that property binds two-way the change reaches the caller. IsEnabled and IsReadOnly are this
 * control's own properties, and their callbacks copy each value onto all four editors. IsReadOnly
 * is bound to the DataContext's IsReadOnly from construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Editors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Plain value type with four int parts, copied by value; its default has all four parts at 0.
    /// </summary>
    public struct Version
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }
    }
    
    /// <summary>
    /// Interaction logic for VersionControl.xaml
    /// </summary>
    public partial class VersionControl : UserControl
    {
        #region Dependency properties
        //=======================================================================================

        public static readonly DependencyProperty LabelProperty = DependencyProperty.RegisterAttached("Label",
                                                 typeof(string), typeof(VersionControl),
                                                 new PropertyMetadata(new PropertyChangedCallback(LabelChanged)));

        /// <summary>
        /// The default is an all-zero Version. It binds two-way by default, so a Version built
        /// from the editors (PartChanged) reaches the caller's binding.
        /// </summary>
        public static readonly DependencyProperty VersionProperty = DependencyProperty.RegisterAttached("Version",
                                                 typeof(Version), typeof(VersionControl),
                                                 new FrameworkPropertyMetadata(default(Version), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// This control's own IsEnabled, separate from the one UIElement provides; the wrapper
        /// property hides the inherited one, and its callback applies only to the four editors.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled",
                                         typeof(bool), typeof(VersionControl),
                                         new PropertyMetadata(new PropertyChangedCallback(IsEnabledChanged)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.RegisterAttached("IsReadOnly",
                                         typeof(bool), typeof(VersionControl),
                                         new PropertyMetadata(new PropertyChangedCallback(IsReadOnlyChanged)));

        //=======================================================================================
        #endregion

        #region Constructor
        //=======================================================================================

        public VersionControl()
        {
            InitializeComponent();
            // True differs from the false default, so IsEnabledChanged runs and enables all four
            // editors from the start.
            SetValue(IsEnabledProperty, true);
            // False equals the default, so no callback runs here; the editors keep their markup
            // state until the binding below delivers true.
            SetValue(IsReadOnlyProperty, false);
            // The path is resolved against the DataContext, so the view model's IsReadOnly drives
            // the editors, and two-way mode lets a change here flow back.
            Binding isReadOnlyBinding = new Binding("IsReadOnly");
            isReadOnlyBinding.Mode = BindingMode.TwoWay;
            // The binding replaces the local false set above.
            SetBinding(IsReadOnlyProperty, isReadOnlyBinding);
        }
        
        //=======================================================================================
        #endregion

        #region Public properties
        //=======================================================================================

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public Version Version
        {
            get { return (Version)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        //=======================================================================================
        #endregion

        #region Dependency properties affect methods
        //=======================================================================================

        private static void LabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VersionControl versionControl = (VersionControl)d;
            // A null label collapses the label column to zero width so the editors use the whole
            // row; any string, even an empty one, gets a star-sized column.
            if (null == e.NewValue)
            {
                versionControl.labelItem.Text = string.Empty;
                versionControl.labelColumn.Width = new GridLength(0);
            }
            else
            {
                versionControl.labelItem.Text = (string)e.NewValue;
                versionControl.labelColumn.Width = new GridLength(1, GridUnitType.Star);
            }
        }

        /// <summary>
        /// A typed part arrives as text (the parts shown from Version arrive as numbers) and sets a
        /// new Version built from the four editors; a part that is not a whole number leaves
        /// Version as it was.
        /// </summary>
        private void PartChanged(object sender, EditValueChangedEventArgs e)
        {
            int major, minor, build, revision;
            if (e.NewValue is string && int.TryParse(majorUpDown.Text, out major) && int.TryParse(minorUpDown.Text, out minor)
                && int.TryParse(buildUpDown.Text, out build) && int.TryParse(revisionUpDown.Text, out revision))
            {
                // SetCurrentValue keeps any binding on Version in place, whereas SetValue would
                // replace it, so the two-way binding carries the new Version out.
                SetCurrentValue(VersionProperty, new Version { Major = major, Minor = minor, Build = build, Revision = revision });
            }
        }

        private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VersionControl versionControl = (VersionControl)d;
            bool isEnabled = (bool)e.NewValue;
            // All four editors always take the same enabled state.
            versionControl.minorUpDown.IsEnabled = isEnabled;
            versionControl.majorUpDown.IsEnabled = isEnabled;
            versionControl.revisionUpDown.IsEnabled = isEnabled;
            versionControl.buildUpDown.IsEnabled = isEnabled;
        }

        private static void IsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VersionControl versionControl = (VersionControl)d;
            bool isReadOnly = (bool)e.NewValue;
            // All four editors always take the same read-only state.
            versionControl.minorUpDown.IsReadOnly = isReadOnly;
            versionControl.majorUpDown.IsReadOnly = isReadOnly;
            versionControl.revisionUpDown.IsReadOnly = isReadOnly;
            versionControl.buildUpDown.IsReadOnly = isReadOnly;
        }

        //=======================================================================================
        #endregion
    }
}
