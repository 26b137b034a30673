/*
 * Code-behind for the complex selection window. The bool dependency property ShowPropertyView,
 * bound two-way to the DataContext, opens or closes a property panel beside the tree through its
 * change callback. Maximize and minimize are turned off once the window has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.SelectionDialog
{
    /// <summary>
    /// Interaction logic for ComplexSelectionView.xaml
    /// </summary>
    public partial class ComplexSelectionView : BaseView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexSelectionView"/> class.
        /// </summary>
        public ComplexSelectionView()
        {
            InitializeComponent();

            // The registered default is false, so setting true fires ShowPropertyViewChanged and
            // opens the property column before the binding takes over.
            this.SetValue(ShowPropertyViewProperty, true);
            // The binding has no explicit source, so it resolves against the DataContext, which
            // the view model assigns after construction.
            Binding binding = new Binding("ShowPropertyView");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(ShowPropertyViewProperty, binding);

            // The handler is declared before it is assigned so the delegate can unsubscribe
            // itself. The window restrictions therefore run only on the first load.
            RoutedEventHandler loadedHandler = null;
            loadedHandler = delegate
            {
                WindowHelper.DisableMaximize(this);
                WindowHelper.DisableMinimize(this);
                Loaded -= loadedHandler;
            };

            // An already loaded window raises no further Loaded event, so the handler is called
            // directly.
            if (this.IsLoaded)
                loadedHandler(null, null);
            else
                Loaded += loadedHandler;

        }

        /// <summary>
        /// Show the PropertyView or not
        /// </summary>
        public bool ShowPropertyView
        {
            get { return (bool)this.GetValue(ShowPropertyViewProperty); }
            set { this.SetValue(ShowPropertyViewProperty, value); }
        }

        /// <summary>
        /// Change visibility of the PropertyView
        /// </summary>
        /// <param name="d">source</param>
        /// <param name="e">EventArgs</param>
        private static void ShowPropertyViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ComplexSelectionView view = (ComplexSelectionView)d;
            if ((bool)e.NewValue)
            {
                // A star width of 5 gives this column five shares of the space left for star-sized
                // columns, and MinWidth keeps it at least 300 wide.
                view.propertyViewColumn.Width = new GridLength(5, GridUnitType.Star);
                view.propertyViewColumn.MinWidth = 300;
                view.propertyViewContent.Visibility = Visibility.Visible;
                view.gridSplitter.Visibility = Visibility.Visible;
            }
            else
            {
                // Width and MinWidth both drop to 0, so the hidden column takes no space.
                // Collapsing only the content would leave an empty column.
                view.propertyViewColumn.Width = new GridLength(0);
                view.propertyViewColumn.MinWidth = 0;
                view.propertyViewContent.Visibility = Visibility.Collapsed;
                view.gridSplitter.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// ShowPropertyView Property
        /// </summary>
        public static readonly DependencyProperty ShowPropertyViewProperty = DependencyProperty.RegisterAttached(
            "ShowPropertyView", typeof(bool), typeof(ComplexSelectionView), new PropertyMetadata(ShowPropertyViewChanged));
    }
}
