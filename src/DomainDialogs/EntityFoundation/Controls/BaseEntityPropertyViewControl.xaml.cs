using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaction logic for BaseEntityPropertyViewControl.xaml
    /// </summary>
    public partial class BaseEntityPropertyViewControl
    {
        /// <summary>
        /// Kept so the width binding made when the expander opens lives as long as the control.
        /// </summary>
        private Binding validationViewColumnBinding;

        /// <summary>
        /// The width that opening the validation panel added to the dialog, so that closing it
        /// takes off the same amount after the splitter was dragged.
        /// </summary>
        private double addedDialogWidth;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEntityPropertyViewControl"/> class.
        /// </summary>
        public BaseEntityPropertyViewControl()
        {
            InitializeComponent();
            // Gives IsReadOnly a local value so it starts false and does not take its value from
            // an inherited or default source.
            SetValue(IsReadOnlyProperty, false);
            // AdditionalTabs is read-only from outside, so items added by XAML go through
            // TabItemCollection.Add into the tab control.
            AdditionalTabs = new TabItemCollection(this);
        }

        #region DependencyProperties

        /// <summary>Attached property <see cref="DependencyProperty"/> : AdditionalGeneralInformation 
        /// to store the additional general panel control for the general tabpage.</summary>
        public static readonly DependencyProperty AdditionalGeneralInformationProperty =
            DependencyProperty.Register("AdditionalGeneralInformation", typeof(Panel), typeof(BaseEntityPropertyViewControl),
            new PropertyMetadata(null, OnAdditionalGeneralInformationChanged));

        /// <summary>
        /// The additional general panel control.
        /// </summary>
        public Panel AdditionalGeneralInformation
        {
            get { return (Panel)GetValue(AdditionalGeneralInformationProperty); }
            set { SetValue(AdditionalGeneralInformationProperty, value); }
        }

        /// <summary>Attached property <see cref="DependencyProperty"/> : AdditionalTabs 
        /// to store the additional tabs for the tabcontrol.</summary>
        public static readonly DependencyPropertyKey AdditionalTabsProperty =
            DependencyProperty.RegisterReadOnly("AdditionalTabs", typeof(IList), typeof(BaseEntityPropertyViewControl),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// List of additional tab items for the control.
        /// </summary>
        public IList AdditionalTabs
        {
            get { return (IList)GetValue(AdditionalTabsProperty.DependencyProperty); }
            set { SetValue(AdditionalTabsProperty, value); }
        }

        /// <summary>Attached property <see cref="DependencyProperty"/> : SelectedTabItem 
        /// to store the selected tab item.</summary>
        public static readonly DependencyProperty SelectedTabItemProperty =
            DependencyProperty.Register("SelectedTabItem", typeof(TabItem), typeof(BaseEntityPropertyViewControl));

        /// <summary>
        /// Which tab item is selected
        /// </summary>
        public TabItem SelectedTabItem
        {
            get { return (TabItem)GetValue(SelectedTabItemProperty); }
            set { SetValue(SelectedTabItemProperty, value); }
        }

        /// <summary>Attached property <see cref="DependencyProperty"/> : IsReadOnly 
        /// to store whether an EntityBasedViewModel is read only or not.</summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.RegisterAttached("IsReadOnly", typeof(bool), typeof(BaseEntityPropertyViewControl));

        /// <summary>
        /// Indicates if the viewmodel/ the entity is in read only mode
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        #endregion

        #region on property change event

        /// <summary>
        /// Called when the additional general information panel changed.
        /// </summary>
        /// <param name="d">The control.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnAdditionalGeneralInformationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((BaseEntityPropertyViewControl)d).additionalGeneralControl.Child = (Panel)e.NewValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the and release content control.
        /// </summary>
        public Control GetAndReleaseContentControl()
        {
            // The DataContext is cleared first so the removed controls no longer bind to the view
            // model once they are placed somewhere else.
            this.DataContext = null;

            // The tab control must be removed from contentGrid before it is returned, because an
            // element can have only one logical parent.
            contentGrid.Children.Remove(baseTabControl);
            contentGrid.Children.Remove(okCancelHelpButtonControl);
            contentGrid.Children.Remove(validationBorderControl);
            return this.baseTabControl;
        }

        /// <summary>
        /// Handles the <see cref="E:System.Windows.FrameworkElement.Loaded"/> event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            baseTabControl.Focus();
            // The validation panel always starts collapsed, whatever the XAML sets, and the
            // expander handler opens it.
            ValidationListBox.Visibility = Visibility.Hidden;
            ValidationContentSplitter.Visibility = Visibility.Hidden;
            ValidationViewColumn.Width = new GridLength(0);

            if (this.DataContext is IBaseViewModel)
            {
                // The 16 pixels are held back from the dialog minimum, so a dialog minimum of 600
                // gives the property column a minimum of 584.
                PropertyViewColumn.MinWidth = ((IBaseViewModel)this.DataContext).DialogMinWidth - 16;
            }

            if (this.DataContext is IEntityPropertyViewModel)
            {
                ((IEntityPropertyViewModel)this.DataContext).ExtendedControl = extendedControl.DataContext as IExtendedControlViewModel;
            }
        }

        /// <summary>
        /// Switches the splitter and open/ close the validation results
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event-Arguments</param>
        public void ValidationExpander_OnExpanded(object sender, RoutedEventArgs e)
        {
            if (sender is Expander)
            {
                if (((Expander)sender).IsExpanded)
                {
                    try
                    {
                        IValueConverter converter = new DoubleGridLengthConverter();
                        validationViewColumnBinding = new Binding("ValidationViewWidth");
                        validationViewColumnBinding.Converter = converter;
                        validationViewColumnBinding.Mode = BindingMode.TwoWay;
                        validationViewColumnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        ValidationViewColumn.SetBinding(ColumnDefinition.WidthProperty, validationViewColumnBinding);

                        // This cast and the following ones throw when the DataContext lacks the
                        // interfaces; the empty catch then leaves the panel partly opened.
                        ValidationViewColumn.MinWidth = ((IEntityPropertyViewModel)this.DataContext).ValidationViewMinWidth;

                        this.addedDialogWidth = ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)this.DataContext).DialogWidth += this.addedDialogWidth;
                        ((IBaseViewModel)this.DataContext).DialogMinWidth += ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ValidationListBox.Visibility = Visibility.Visible;
                        ValidationContentSplitter.Visibility = Visibility.Visible;
                    }
                    catch (System.Exception)
                    { }
                }
                else
                {
                    // The width takes off what opening added. The minimum takes off the current
                    // ValidationViewWidth, because its setter moves the minimum with every drag of
                    // the splitter.
                    try
                    {
                        //WritenBindings in Xaml are not accepted by the binding operations, 
                        //but they can be removed by this code
                        BindingOperations.ClearBinding(ValidationViewColumn, ColumnDefinition.WidthProperty);
                        //destroys the link between column minwidth and viewmodel 
                        //to avoid switch on question in tree while Validationexpander.IsExpan == false
                        this.ValidationViewColumn.MinWidth = 0;
                        // The width binding is removed first, or this zero width would be written
                        // back to ValidationViewWidth through the two-way binding.
                        this.ValidationViewColumn.Width = new GridLength(0);
                        ValidationListBox.Visibility = Visibility.Hidden;
                        ValidationContentSplitter.Visibility = Visibility.Hidden;
                        ((IBaseViewModel)this.DataContext).DialogMinWidth -= ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)this.DataContext).DialogWidth -= this.addedDialogWidth;

                    }
                    catch (System.Exception)
                    { }
                }
            }
        }

        #endregion // Methods

        /// <summary>
        /// Collection that inserts added tab items into the tab control of the parent control.
        /// </summary>
        private class TabItemCollection : ArrayList
        {
            private BaseEntityPropertyViewControl ParentControl { get; set; }

            public TabItemCollection(BaseEntityPropertyViewControl control)
            {
                ParentControl = control;
            }

            public override int Add(object value)
            {
                // New tabs go before the last existing tab, so that tab always stays at the end;
                // with one tab or none they are appended instead.
                int insertIndex = ParentControl.baseTabControl.Items.Count - 1;
                if (insertIndex > 0)
                {
                    ParentControl.baseTabControl.Items.Insert(insertIndex, value);
                }
                else
                {
                    ParentControl.baseTabControl.Items.Add(value);
                }
                // The returned index is where the item was inserted, not its position in this
                // list; nothing is stored in the ArrayList itself.
                return insertIndex;
            }
        }
    }
}
