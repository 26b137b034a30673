/*
 * Hosts the tabbed property view of a named entity, with a validation pane beside it that can be
 * opened and closed. Callers add extra panels and tabs through dependency properties. Extra tabs
 * are routed into the tab control ahead of its last two tabs. When the Expander opens the
 * validation pane, this code binds the pane's column width to the view model and widens the
 * dialog; closing the pane undoes this. The view model must be both IBaseViewModel and
 * IEntityPropertyViewModel for the pane to work. GetAndReleaseContentControl detaches the tab
 * control so another host can reuse it.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using System.Collections.Generic;
using torneTec.SystemDesk.DialogFoundationWPF.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Core;


namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    /// <summary>
    /// Interaction logic for NamedEntityPropertyViewControl.xaml
    /// </summary>
    public partial class NamedEntityPropertyViewControl
    {
        #region Dependencyproperties
        //=====================================================================================

        public static readonly DependencyProperty AdditionalGeneralInformationProperty =
            DependencyProperty.Register("AdditionalGeneralInformation", typeof(Panel), typeof(NamedEntityPropertyViewControl),
                                        new PropertyMetadata(null, OnAdditionalGeneralInformationChanged));

        /// <summary>
        /// Read-only registration, so only this class can assign the list, which it does through
        /// the key in the constructor. Outside code can only add items to the TabItemCollection it
        /// is given.
        /// </summary>
        public static readonly DependencyPropertyKey AdditionalTabsProperty =
            DependencyProperty.RegisterReadOnly("AdditionalTabs", typeof(IList), typeof(NamedEntityPropertyViewControl),
                                                new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Has no change callback, so nothing in this code-behind reacts when it is set; it only
        /// stores a value for bindings.
        /// </summary>
        public static readonly DependencyProperty SelectedTabItemProperty =
            DependencyProperty.Register("SelectedTabItem", typeof(TabItem), typeof(NamedEntityPropertyViewControl));


        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.RegisterAttached("IsReadOnly",
                                         typeof(bool), typeof(NamedEntityPropertyViewControl));

         
        //=====================================================================================
        #endregion

        #region Private helper Classes
        //=====================================================================================

        private class TabItemCollection : ArrayList
        {
            /// <summary>
            /// Every Add goes straight to this control's baseTabControl and never reaches the base
            /// ArrayList, so the collection itself stays empty and the tab control holds the tabs.
            /// </summary>
            private NamedEntityPropertyViewControl ParentControl { get; set; }

            public TabItemCollection(NamedEntityPropertyViewControl control)
            {
                ParentControl = control;
            }

            public override int Add(object value)
            {
                // Insert before the last two tab items, which are reserved
                // for special data and advanced settings
                int index = ParentControl.baseTabControl.Items.Count - 2;
                // With 5 tabs, index is 3 and the new tab goes in just before the last two; with 2
                // or fewer tabs, index is 0 or below and the tab is appended instead.
                if (index > 0)
                {
                    ParentControl.baseTabControl.Items.Insert(index, value);
                }
                else
                {
                    ParentControl.baseTabControl.Items.Add(value);
                }
                return index;
            }
        }
        
        //=====================================================================================
        #endregion

        #region Fields
        //=====================================================================================

        private Binding validationViewColumnBinding;

        /// <summary>
        /// The width that opening the validation panel added to the dialog, so that closing it
        /// takes off the same amount after the splitter was dragged.
        /// </summary>
        private double addedDialogWidth;

        //=====================================================================================
        #endregion

        #region Constructor
        //=====================================================================================

        public NamedEntityPropertyViewControl()
        {
            InitializeComponent();
            SetValue(IsReadOnlyProperty, false);
            // Assigned through the wrapper, whose setter uses the read-only key; this is the only
            // place the list is created.
            AdditionalTabs = new TabItemCollection(this);
        }
        
        //=====================================================================================
        #endregion

        #region Public properties
        //=====================================================================================

        public Panel AdditionalGeneralInformation
        {
            get { return (Panel)GetValue(AdditionalGeneralInformationProperty); }
            set { SetValue(AdditionalGeneralInformationProperty, value); }
        }

        public IList AdditionalTabs
        {
            // GetValue needs the DependencyProperty behind the key, while the setter can pass the
            // key itself.
            get { return (IList)GetValue(AdditionalTabsProperty.DependencyProperty); }
            set { SetValue(AdditionalTabsProperty, value); }
        }

        public TabItem SelectedTabItem
        {
            get { return (TabItem)GetValue(SelectedTabItemProperty); }
            set { SetValue(SelectedTabItemProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        //=====================================================================================
        #endregion

        #region Dependency properties affect methods
        //=====================================================================================

        private static void OnAdditionalGeneralInformationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NamedEntityPropertyViewControl namedEntityPropertyViewControl = (NamedEntityPropertyViewControl)d;
            // The new panel becomes the single Child of additionalGeneralControl; a null value
            // clears it.
            namedEntityPropertyViewControl.additionalGeneralControl.Child = (Panel)e.NewValue;
        }

        //=====================================================================================
        #endregion

        /// <summary>
        /// Is used to migrate to the entity parameterization.
        /// </summary>
        /// <returns>The base content control of the view (TabControl)</returns>
        public Control GetAndReleaseContentControl()
        {
            // Clearing DataContext first detaches the view model from this control, so the
            // released tab control no longer inherits it through this tree.
            this.DataContext = null;
            // A WPF element can have only one parent, so the tab control must leave contentGrid
            // before the caller can place it in another tree.
            contentGrid.Children.Remove(baseTabControl);
            // The buttons and the validation border are removed but not returned, so they simply
            // drop out of the view.
            contentGrid.Children.Remove(okCancelHelpButtonControl);
            contentGrid.Children.Remove(validationBorderControl);
            return baseTabControl;
        }

        private void namedEntityPropertyViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            //According to issue #3824 the focus will be set to the tab control
            baseTabControl.Focus();
            // The validation pane starts hidden, with a zero-width column; only
            // ValidationExpander_OnExpanded opens it.
            ValidationListBox.Visibility = Visibility.Hidden;
            ValidationContentSplitter.Visibility = Visibility.Hidden;
            ValidationViewColumn.Width = new GridLength(0);
            if (this.DataContext is IBaseViewModel)
            {
                // The property column may not shrink below the dialog's minimum width less 16.
                PropertyViewColumn.MinWidth = ((IBaseViewModel)DataContext).DialogMinWidth - 16;
            }
            // Gives the entity view model the view model that extendedControl was given as its
            // DataContext; if that is not an IExtendedControlViewModel, the view model gets null.
            if (this.DataContext is IEntityPropertyViewModel)
            {
                ((IEntityPropertyViewModel)DataContext).ExtendedControl = extendedControl.DataContext as Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.IExtendedControlViewModel;
            }
        }

        /// <summary>
        /// Runs when the Expander is opened or closed; the IsExpanded flag decides which branch
        /// runs, and senders that are not an Expander are ignored.
        /// </summary>
        public void ValidationExpander_OnExpanded(Object sender, RoutedEventArgs e)
        {
            if (sender is Expander)
            {
                if (((Expander)sender).IsExpanded)
	            {
		            // Each cast of DataContext throws if the view model lacks one of the two
		            // interfaces; the catch swallows this, and the remaining steps of the branch
		            // are skipped.
		            try
                    {
                        IValueConverter doubleGridLengthConverter = new DoubleGridLengthConverter();

                        validationViewColumnBinding = new Binding("ValidationViewWidth");
                        validationViewColumnBinding.Converter = doubleGridLengthConverter;
                        validationViewColumnBinding.Mode = BindingMode.TwoWay;
                        validationViewColumnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        // The binding is two-way on PropertyChanged, so dragging the splitter
                        // writes the new column width back to ValidationViewWidth at once.
                        ValidationViewColumn.SetBinding(ColumnDefinition.WidthProperty, validationViewColumnBinding);

                        ValidationViewColumn.MinWidth = ((IEntityPropertyViewModel)DataContext).ValidationViewMinWidth;
                        // For example, with ValidationViewWidth 300 and a 5-wide splitter, the
                        // dialog grows by 305, and that 305 is kept for the collapse branch.
                        addedDialogWidth = ((IEntityPropertyViewModel)DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)DataContext).DialogWidth += addedDialogWidth;
                        ((IBaseViewModel)DataContext).DialogMinWidth += ((IEntityPropertyViewModel)DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ValidationListBox.Visibility = Visibility.Visible;
                        ValidationContentSplitter.Visibility = Visibility.Visible;
                    }
                    catch (Exception)
                    {
                        //NOP
                    }
                }
                else
                {
                    try
                    {
                        // The binding is cleared first; otherwise, the zero width set below would
                        // be written back through the two-way binding and overwrite the stored
                        // ValidationViewWidth.
                        BindingOperations.ClearBinding(ValidationViewColumn, ColumnDefinition.WidthProperty);
                        ValidationViewColumn.MinWidth = 0;
                        ValidationViewColumn.Width = new GridLength(0);
                        ValidationListBox.Visibility = Visibility.Hidden;
                        ValidationContentSplitter.Visibility = Visibility.Hidden;
                        ((IBaseViewModel)DataContext).DialogMinWidth -= ((IEntityPropertyViewModel)DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)DataContext).DialogWidth -= addedDialogWidth;
                    }
                    catch (Exception)
                    {
                        //NOP
                    }
                }
            }
        }

    }
}
