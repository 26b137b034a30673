namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using torneTec.SystemDesk.DialogFoundationWPF.Controls;
    using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
    using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
    using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
    using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl;

    /// <summary>
    /// Interaction logic for EntityPropertyViewControl.xaml.
    /// </summary>
    public partial class EntityPropertyViewControl
    {
        /// <summary>
        /// The binding, that binds the view model validation grid column with the
        /// grid column in the parent view.
        /// </summary>
        private Binding validationViewColumnBinding;

        /// <summary>
        /// The width that opening the validation panel added to the dialog, so that closing it
        /// takes off the same amount after the splitter was dragged.
        /// </summary>
        private double addedDialogWidth;

        /// <summary>
        /// Initializes a new instance of the EntityPropertyViewControl class.
        /// </summary>
        public EntityPropertyViewControl()
        {  
            this.InitializeComponent();
        }

        private void entityPropertyViewControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes first, so keyboard input lands in the hosted editor when the view opens.
            this.extendedControl.Focus();

            // Start in the collapsed layout: list and splitter hidden and the validation column at
            // zero width.
            this.ValidationListBox.Visibility = Visibility.Collapsed;
            this.ValidationContentSplitter.Visibility = Visibility.Collapsed;
            this.ValidationViewColumn.Width = new GridLength(0);

            if (this.DataContext is IBaseViewModel)
            {
                // Keeps the property column 16 narrower than the dialog minimum. For example, a
                // dialog minimum of 600 gives 584.
                this.PropertyViewColumn.MinWidth = ((IBaseViewModel)this.DataContext).DialogMinWidth - 16;
            }

            // Hands the editor's view model to the entity view model. A DataContext of another
            // type is passed on as null.
            if (this.DataContext is IEntityPropertyViewModel)
            {
                ((IEntityPropertyViewModel)this.DataContext).ExtendedControl = this.extendedControl.DataContext as IExtendedControlViewModel;
            }
        }

        /// <summary>
        /// Shows or hides the grid view with validation warnings and errors.
        /// Adds or removes this view from its parent grid view.
        /// </summary>
        /// <param name="sender">The element from which this event was raised.</param>
        /// <param name="e">Additional event info.</param>
        private void ValidationExpander_OnExpanded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Wired to both Expanded and Collapsed. IsExpanded tells which one fired.
            if (sender is Expander)
            {
                if (((Expander)sender).IsExpanded)
                {
                    try
                    {
                        // Column Width is a GridLength while ValidationViewWidth is a number,
                        // hence the converter.
                        IValueConverter convGridlength = new DoubleGridLengthConverter();

                        // Only expanded. Add extended view to grid view!
                        this.validationViewColumnBinding = new Binding("ValidationViewWidth");
                        this.validationViewColumnBinding.Converter = convGridlength;
                        // Two-way with PropertyChanged, so dragging the splitter writes the new
                        // width back to the view model at once.
                        this.validationViewColumnBinding.Mode = BindingMode.TwoWay;
                        this.validationViewColumnBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                        this.ValidationViewColumn.SetBinding(ColumnDefinition.WidthProperty, this.validationViewColumnBinding);
                        // The dialog grows by panel plus splitter. For example, a 300 panel and a
                        // 5 splitter add 305. Width grows before the minimum here, and the minimum
                        // drops first on collapse, so the minimum never exceeds the width.
                        this.ValidationViewColumn.MinWidth = ((IEntityPropertyViewModel)this.DataContext).ValidationViewMinWidth;
                        this.addedDialogWidth = ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)this.DataContext).DialogWidth += this.addedDialogWidth;
                        ((IBaseViewModel)this.DataContext).DialogMinWidth += ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;

                        this.ValidationListBox.Visibility = Visibility.Visible;
                        this.ValidationContentSplitter.Visibility = Visibility.Visible;
                    }
                    catch (Exception)
                    {
                        // Leave it empty. No error handling required yet.
                    }
                }
                else
                {
                    // The binding is cleared before the width is zeroed, so the zero is not pushed
                    // back into ValidationViewWidth, which the minimum's subtraction below still
                    // reads; its setter moved the minimum with every drag of the splitter. The
                    // width takes off what opening added.
                    try
                    {
                        // Only collapsed. Remove extended view from grid view!
                        BindingOperations.ClearBinding(this.ValidationViewColumn, ColumnDefinition.WidthProperty);
                        this.ValidationViewColumn.MinWidth = 0;
                        this.ValidationViewColumn.Width = new GridLength(0);

                        this.ValidationListBox.Visibility = Visibility.Collapsed;
                        this.ValidationContentSplitter.Visibility = Visibility.Collapsed;
                        ((IBaseViewModel)this.DataContext).DialogMinWidth -= ((IEntityPropertyViewModel)this.DataContext).ValidationViewWidth + ValidationContentSplitter.Width;
                        ((IBaseViewModel)this.DataContext).DialogWidth -= this.addedDialogWidth;
                    }
                    catch (Exception)
                    {
                        // Leave it empty. No error handling required yet.
                    }
                }
            }
        }

      #region Public

       /// <summary>
       /// Returns the current content control gets removed from grid elements.
       /// Moreover the PropertyViewColumn DataContext gets removed, too.
       /// </summary>
       /// <returns>The content control, which was added to EntityPropertyViewControl.xaml grid element.</returns>
        public Control GetAndReleaseContentControl()
        {
            // DataContext is cleared first, so bindings detach before the parts leave this tree.
            this.DataContext = null;
            // Detached here so the container can be given a new parent, since a WPF element has
            // only one logical parent.
            this.contentGrid.Children.Remove(this.extendedControlContainer);
            this.contentGrid.Children.Remove(this.okCancelHelpButtonControl);
            this.contentGrid.Children.Remove(this.validationBorderControl);

            // Only the editor container is returned. The button bar and validation border are just
            // detached.
            return this.extendedControlContainer;
        }
      #endregion
    }
}
