/*
 * Wraps a tree list in a user control that shows a FilteredTreeViewModel and passes selection,
 * expansion and selection mode between the grid and that model. Setting ViewModel makes it the
 * DataContext. The constructor's two-way bindings then tie SelectedElements, SelectionMode and
 * IsExpanded to the model's SelectedTreeElements, SelectionMode and IsExpanded. SelectionMode
 * picks the grid's select mode and cell template. In checkbox mode the row ticks, changed by a
 * click or by Space, are the selection, and grid row selection is not copied back. The Tab
 * handlers send keyboard focus through the previous and next focus border elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{
	/// <summary>
	/// Interaction logic for FilteredTreeControl.xaml
	/// </summary>
	public partial class FilteredTreeControl : UserControl
	{
		public FilteredTreeControl()
		{
			InitializeComponent();
            // These paths resolve against DataContext, which ViewModelChanged sets to the view
            // model, so until a view model is assigned the bindings have no source.
            // PropertyChanged as the trigger pushes each change on the control to the model at
            // once.
            Binding selectedElementsBinding = new Binding("SelectedTreeElements");
            selectedElementsBinding.Mode = BindingMode.TwoWay;
            selectedElementsBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(FilteredTreeControl.SelectedElementsProperty, selectedElementsBinding);
            Binding selectionModeBinding = new Binding("SelectionMode");
            selectionModeBinding.Mode = BindingMode.TwoWay;
            selectionModeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(FilteredTreeControl.SelectionModeProperty, selectionModeBinding);
            Binding isExpandedBinding = new Binding("IsExpanded");
            isExpandedBinding.Mode = BindingMode.TwoWay;
            isExpandedBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            this.SetBinding(FilteredTreeControl.IsExpandedProperty, isExpandedBinding);
        }

        public FilteredTreeViewModel ViewModel
        {
            get { return (FilteredTreeViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Changing ViewModel sets DataContext only when the new value is a FilteredTreeViewModel.
        /// Setting it to null keeps the old DataContext, and with it the old bindings.
        /// </summary>
        public static  readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(FilteredTreeViewModel), typeof(FilteredTreeControl), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ViewModelChanged)));


        public ICommand ElementDoubleClicked
        {
            get { return (ICommand)GetValue(ElementDoubleClickedProperty); }
            set { SetValue(ElementDoubleClickedProperty, value); }
        }

        public static readonly DependencyProperty ElementDoubleClickedProperty = DependencyProperty.Register("ElementDoubleClicked", typeof(object), typeof(UserControl), new FrameworkPropertyMetadata(null));

		public List<ITreeElementViewModel> SelectedElements
		{
            get { return (List<ITreeElementViewModel>)GetValue(SelectedElementsProperty); }
            set { SetValue(SelectedElementsProperty, value); }
		}

        /// <summary>
        /// Outside checkbox mode this receives a new list on each row selection change, because
        /// SelectionChanged replaces the list rather than changing it in place.
        /// </summary>
        public static readonly DependencyProperty SelectedElementsProperty = DependencyProperty.Register("SelectedElements", typeof(List<ITreeElementViewModel>), typeof(FilteredTreeControl), new FrameworkPropertyMetadata(null));


		public Controls.FilteredTreeControl.SelectionMode SelectionMode
		{
            get { return (Controls.FilteredTreeControl.SelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
		}

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(object), typeof(FilteredTreeControl), new PropertyMetadata(null, SelectionModeChanged));


		public bool IsExpanded
		{
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
		}

		/// <summary>
		/// Only a change to true has an effect: IsExpandedChanged then expands all nodes. A change
		/// back to false leaves the nodes as they are.
		/// </summary>
		public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(object), typeof(FilteredTreeControl), new PropertyMetadata(false, IsExpandedChanged));

        public Brush TreeBorderBackground
        { 
            get { return (Brush)GetValue(TreeBorderBackgroundProperty); }
            set { SetValue(TreeBorderBackgroundProperty, value); }
        }
        /// <summary>
        /// TreeBorderBackgroundChanged copies the brush to TreeBorder. A null value is ignored, so
        /// clearing this property keeps the last brush.
        /// </summary>
        public static readonly DependencyProperty TreeBorderBackgroundProperty = DependencyProperty.Register("TreeBorderBackground", typeof(Brush), typeof(FilteredTreeControl), new PropertyMetadata(null, TreeBorderBackgroundChanged));



        private static void SelectionModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FilteredTreeControl view = (FilteredTreeControl)d;

			// Maps each mode to a grid select mode and a cell template. Single and checkbox modes
			// use whole-row selection, and multi mode and any other value use cell selection. Only
			// checkbox mode swaps in checkBoxNodeTemplate. Both template keys are looked up in
			// treeListControl's resources.
			switch ((Controls.FilteredTreeControl.SelectionMode)view.GetValue(SelectionModeProperty))
			{
				case Controls.FilteredTreeControl.SelectionMode.SingleSelection:

					view.treeListView.MultiSelectMode = TableViewSelectMode.Row;
					view.displayNameColumn.CellTemplate = (DataTemplate)view.treeListControl.Resources["nodeTemplate"];
					break;

				case Controls.FilteredTreeControl.SelectionMode.MultiSelection:

					view.treeListView.MultiSelectMode = TableViewSelectMode.Cell;
					view.displayNameColumn.CellTemplate = (DataTemplate)view.treeListControl.Resources["nodeTemplate"];
					break;

				case Controls.FilteredTreeControl.SelectionMode.CheckboxSelection:

					view.treeListView.MultiSelectMode = TableViewSelectMode.Row;
					view.displayNameColumn.CellTemplate = (DataTemplate)view.treeListControl.Resources["checkBoxNodeTemplate"];
					break;

				default:

					view.treeListView.MultiSelectMode = TableViewSelectMode.Cell;
					view.displayNameColumn.CellTemplate = (DataTemplate)view.treeListControl.Resources["nodeTemplate"];
					break;
			}
		}

		private static void IsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FilteredTreeControl view = (FilteredTreeControl)d;

            if (e.NewValue is bool && (bool)e.NewValue == true)
            {
                // The selection is read before ExpandAllNodes and written back after it. The rows
                // selected before expanding become the model's SelectedTreeElements, and the first
                // of them is focused. If the DataContext is not a FilteredTreeViewModel, or
                // nothing was selected, the nodes are only expanded.
                List<ITreeElementViewModel> selectedRows = null;
                if (view.treeListView.DataContext is FilteredTreeViewModel)
                {
                    selectedRows = view.treeListView.SelectedRowsSource.OfType<ITreeElementViewModel>().ToList();
                }
                view.treeListView.ExpandAllNodes();
                if (selectedRows != null && selectedRows.Count > 0 && view.treeListView.DataContext is FilteredTreeViewModel)
                {
                    ((FilteredTreeViewModel)view.treeListView.DataContext).FocusedElement = selectedRows.FirstOrDefault();
                    ((FilteredTreeViewModel)view.treeListView.DataContext).SelectedTreeElements = selectedRows;
                    // FocusedRow is read back from the model after FocusedElement is set, so the
                    // grid and the model agree on the focused row.
                    view.treeListView.FocusedRow = ((FilteredTreeViewModel)view.treeListView.DataContext).FocusedElement;
                }
            }
		}

		private static void ViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			FilteredTreeControl control = d as FilteredTreeControl;
            if (control != null && e.NewValue is FilteredTreeViewModel)
			{
				control.DataContext = e.NewValue;
			}
		}

        private static void TreeBorderBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FilteredTreeControl control = d as FilteredTreeControl;
            if (control != null && e.NewValue is Brush )
            {
                control.TreeBorder.Background = (Brush)e.NewValue;
            }
        }


        private bool checkBoxSelectionMutex = false;

        private void SelectionChanged(object sender, TreeListSelectionChangedEventArgs e)
        {
            // In checkbox mode the ticks are the selection, so picking a row keeps them. The stored value is
            // compared, not unboxed: it is still null when the first row is focused.
            if (Equals(GetValue(SelectionModeProperty), Controls.FilteredTreeControl.SelectionMode.CheckboxSelection))
            {
                return;
            }

            // ToList builds a new list on every change, so the two-way binding always sees a new
            // value and pushes it to the model's SelectedTreeElements. Rows that are not
            // ITreeElementViewModel are dropped.
            this.SetValue(FilteredTreeControl.SelectedElementsProperty, treeListView.SelectedRows.OfType<ITreeElementViewModel>().ToList());
        }

        /// <summary>
        /// Filters the tree by the text of the filter box.
        /// </summary>
        private void FilterButtonClick(object sender, RoutedEventArgs e)
        {
            // Filtering runs only when the button is clicked, so typing in the box alone changes
            // nothing. An empty box sets an empty search string.
            treeListView.SearchString = filterTextBox.Text;
        }

        private void TreeViewNodeExpanding(object sender, TreeListNodeAllowEventArgs e)
        {
            // The empty Begin/End pair makes the tree list process its data once more as a node
            // expands. The two calls must stay paired, or data updates stay suspended.
            treeListControl.BeginDataUpdate();
            treeListControl.EndDataUpdate();
        }

        /// <summary>
        /// Runs ElementDoubleClicked with the focused row, as a button would: only while it can run.
        /// </summary>
        private void treeListView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // The command gets the focused row, not a value from the event args. A null command
            // does nothing.
            if (ElementDoubleClicked != null && ElementDoubleClicked.CanExecute(treeListView.FocusedRow))
            {
                ElementDoubleClicked.Execute(treeListView.FocusedRow);
            }
        }

        private void EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            DevExpress.Xpf.Editors.CheckEdit control = sender as DevExpress.Xpf.Editors.CheckEdit;
            // Only reacts to a click on the checkbox under the mouse. Changes that come from the
            // IsSelected binding, such as the Space key, do not call SelectionChanged a second
            // time. Like the Space key, the click marks the row itself before passing it on.
            if (control != null && treeListView.FocusedRow is ITreeElementViewModel && control.IsHitTestVisible && control.IsMouseOver)
            {
                ((ITreeElementViewModel)treeListView.FocusedRow).IsSelected = (bool)e.NewValue;
                ((ITreeElementViewModel)treeListView.FocusedRow).SelectionChanged((bool)e.NewValue);
            }
        }

        private void treeListView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Space)
            {
                return;
            }
            // Space acts only when the model's SelectionMode is checkbox mode; the two-way binding
            // keeps that value equal to the control's SelectionMode. The row's IsSelected is
            // flipped and the new value is passed to its SelectionChanged, the same two steps
            // EditValueChanged takes for a click. The key event is not marked handled.
            TreeListView treeListView = sender as TreeListView;
            if (treeListView != null)
            {
                FilteredTreeViewModel viewModel = treeListView.DataContext as FilteredTreeViewModel;
                if (viewModel != null && viewModel.SelectionMode == Controls.FilteredTreeControl.SelectionMode.CheckboxSelection)
                {
                    ITreeElementViewModel focusedRow = treeListView.FocusedRow as ITreeElementViewModel;
                    if (focusedRow != null)
                    {
                        focusedRow.IsSelected = !focusedRow.IsSelected;
                        ((ITreeElementViewModel)treeListView.FocusedRow).SelectionChanged(focusedRow.IsSelected);
                    }
                }
            }
        }

        #region Tab-Handling

        /// <summary>
        /// Ensures that the focus cannot be moved outside the tree control by the Tab key.
        /// </summary>
        private void treeListControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Tab and Shift+Tab are handled. Focus traversal starts from
            // previousFocusedElementBorder or nextFocusedElementBorder rather than from the
            // focused cell, so the next focus target is found relative to those borders.
            if (e.Key != Key.Tab)
            {
                return;
            }

            if (e.Key == Key.Tab)
            {
                if(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    // Tab + Shift was pressed! //
                    previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    return;
                }
            }
            
            // Tab was pressed! //
            nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Runs when the previous-side jumper gets keyboard focus. Focus coming from the tree's own
        /// view, cell editor or row is left in place, and focus from anywhere else is moved forward
        /// from previousFocusedElementBorder.
        /// </summary>
        private void previousFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Do not change the focus if user navigated between tree controls with shift+tab //
            if (e.OldFocus is TreeListView || e.OldFocus is CellEditor || e.OldFocus is GridRow)
            {
                return;
            }

            // Ensures that the focus can only be moved outside of control and cannot be moved inside of it.
            // Prevents the situation when keyboard focus is somewhere in the control and the user presses shift+tab more than one time.
            previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// Mirrors the previous-side handler: focus from outside the tree is moved backward from
        /// nextFocusedElementBorder.
        /// </summary>
        private void nextFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Do not change the focus if user navigated between tree controls with tab //
            if (e.OldFocus is TreeListView || e.OldFocus is CellEditor || e.OldFocus is GridRow)
            {
                return;
            }

            // Ensures that the focus can only be moved outside of control and cannot be moved inside of it.
            // Prevents the situation when keyboard focus is somewhere in the control and the user presses tab more than one time.
            nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            
        }


        #endregion
    }
}
