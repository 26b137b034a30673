using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Utils;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using torneTec.SystemDesk.DialogFoundationWPF.ViewModelBase;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.MessageBoxService;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.SelectionDialogService;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Other;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels;
using torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl
{
    /// <summary>
    ///   The extended control.
    /// </summary>
    public partial class ExtendedControl
    {
        /// <summary>
        /// The view model.
        /// </summary>
        private ExtendedControlViewModel viewModel;

        /// <summary>
        /// A value indicating whether any treenode operation is currently in progress.
        /// </summary>
        private bool nodeOperationInProgress;

        #region -- dependency properties  -----------------------------------------------------------------------------

        /// <summary>
        ///   The selected element property.
        /// </summary>
        public static readonly DependencyProperty SelectedElementProperty = DependencyProperty.RegisterAttached(
            "SelectedElement",
            typeof (object),
            typeof (ExtendedControl),
            new PropertyMetadata(null, SelectedElementChanged));

        /// <summary>
        /// Gets or sets the selected element.
        /// </summary>
        public object SelectedElement
        {
            get
            {
                return GetValue(SelectedElementProperty);
            }
            set
            {
                SetValue(SelectedElementProperty, value);
            }
        }

        /// <summary>
        /// The view model property.
        /// </summary>
        public static readonly DependencyProperty BaseViewModelProperty = DependencyProperty.RegisterAttached(
            "ViewModelBase",
            typeof(IBaseViewModel),
            typeof(ExtendedControl),
            new PropertyMetadata(null, BaseViewModelChanged));

        /// <summary>
        /// Gets or sets the view model base.
        /// </summary>
        public IBaseViewModel ViewModelBase
        {
            get
            {
                return (IBaseViewModel)this.GetValue(BaseViewModelProperty);
            }

            set
            {
                this.SetValue(BaseViewModelProperty, value);
            }
        }

        #endregion -- dependency properties  ---------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedControl"/> class.
        /// </summary>
        public ExtendedControl()
        {
            this.InitializeComponent();

            // The services are created per control instance, so every control shows its own
            // selection dialogs and message boxes.
            var interactionService = new InteractionServiceProvider
            {
                SelectionDialogService = new SelectionDialogService(),
                MessageBoxService = new MessageBoxService()
            };

            // The view model calls back into UpdateNodeExpandState so a change of IsExpanded or
            // HasChildren in a view model is mirrored on the tree node.
            this.viewModel = new ExtendedControlViewModel
                                 {
                                     UpdateNodeExpandState = this.UpdateNodeExpandState,
                                     InteractionService = interactionService
                                 };
            // Set before the tree is loaded so that its bindings resolve against this view model
            // from the start.
            this.DataContext = this.viewModel;
            this.treeView.Loaded += this.TreeViewLoaded;
            this.treeView.NodeCollapsing += this.treeView_NodeCollapsing;
            this.treeView.NodeExpanding += this.treeView_NodeExpanding;
            this.treeView.NodeExpanded += this.TreeViewNodeExpanded;
            this.treeView.NodeCollapsed += this.TreeViewNodeCollapsed;

            this.treeView.FocusedRowChanged += this.treeView_FocusedRowChanged;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ExtendedControl"/> class. 
        ///   The finalizer.
        /// </summary>
        ~ExtendedControl()
        {
        }

        /// <summary>
        /// Should updates the node expanded state.
        /// </summary>
        /// <param name="updateableViewModel">The updateable view model.</param>
        private void UpdateNodeExpandState(IViewModel updateableViewModel)
        {
            // Returns without doing anything when the view model has no node, when it is not a
            // tree element, or while another node operation is running; the last case stops the
            // expand and collapse events from writing back into the view model that raised them.
            var node = this.treeView.GetNodeByContent(updateableViewModel);
            if (this.nodeOperationInProgress || node == null || updateableViewModel as ITreeViewModelElement == null)
            {
                return;
            }

            var updatableNode = updateableViewModel as ITreeViewModelElement;
            // Guard against re-entry: ExpandNode and CollapseNode raise NodeExpanding and
            // NodeCollapsing, and those handlers would otherwise set IsExpanded again.
            this.nodeOperationInProgress = true;
            if (updatableNode.IsExpanded)
            {
                this.treeView.ExpandNode(node.RowHandle);
                // Only the direct children get new expand buttons; batching the updates means the
                // tree is refreshed once instead of once per child.
                this.extendedTree.BeginDataUpdate();
                this.UpdateNodeExpandButtonState(node.Nodes);
                this.extendedTree.EndDataUpdate();
            }
            else
            {
                this.treeView.CollapseNode(node.RowHandle);
                // On collapse the node itself and its subtree are refreshed, since HasChildren may
                // have changed together with IsExpanded.
                this.UpdateNodeExpandButtonState(node);
            }

            this.nodeOperationInProgress = false;
        }

        /// <summary>
        /// Updates the state of the node expanded.
        /// </summary>
        /// <param name="node">Specifies the node.</param>
        /// <param name="expand">Specifies the state.</param>
        private void UpdateNodeExpandState(TreeListNode node, bool expand)
        {
            if (node == null)
            {
                return;
            }

            var viewModelElement = node.Content as ITreeViewModelElement;
            if (viewModelElement == null)
            {
                return;
            }

            // Returns early when the view model already matches, so that no PropertyChanged is
            // raised and no round trip to UpdateNodeExpandState(IViewModel) happens.
            if (viewModelElement.IsExpanded == expand)
            {
                return;
            }

            // The setter raises OnPropertyChanged("IsExpanded"), which calls back into this
            // control; the flag makes that callback return at once.
            this.nodeOperationInProgress = true;

            viewModelElement.IsExpanded = expand;

            this.nodeOperationInProgress = false;
        }

        /// <summary>
        /// Updates the node expand button state.
        /// </summary>
        /// <param name="nodes">Specifies an enumerable of the nodes to update.</param>
        private void UpdateNodeExpandButtonState(System.Collections.Generic.IEnumerable<TreeListNode> nodes)
        {
            foreach (var item in nodes)
            {
                this.UpdateNodeExpandButtonState(item);
            }
        }

        /// <summary>
        /// Updates the node expand button state.
        /// </summary>
        /// <param name="node">Specifies the node.</param>
        private void UpdateNodeExpandButtonState(TreeListNode node)
        {
            // Walks the given node and all of its descendants, so one call covers the whole
            // subtree.
            var iterator = new TreeListNodeIterator(node, true);
            while (iterator.MoveNext())
            {
                // Stays Default for content that is not a tree element, which leaves the grid to
                // decide whether the button is shown.
                var hasChildren = DefaultBoolean.Default;

                var iteratedNode = iterator.Current.Content as ITreeViewModelElement;
                if (iteratedNode != null)
                {
                    // Maps HasChildren to DefaultBoolean by name: true gives "True", which parses
                    // to DefaultBoolean.True, and the ignoreCase flag handles the case difference.
                    Enum.TryParse(iteratedNode.HasChildren.ToString(System.Globalization.CultureInfo.InvariantCulture), true, out hasChildren);
                }

                iterator.Current.IsExpandButtonVisible = hasChildren;
            }
        }

        private void previousFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This border sits in front of the tree in tab order; when focus arrives from a
            // TabControl it is passed on into the tree instead of stopping on the border.
            if (e.OldFocus is TabControl)
            {
                this.previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void nextFocusedElementBorderJumper_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // This border sits after the tree; when focus arrives from a Button through Shift+Tab
            // it is passed back into the tree.
            if (e.OldFocus is Button)
            {
                this.nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
            }
        }

        /// <summary>
        /// Handles the focused row changed in the grid control.
        /// </summary>
        /// <param name="sender">Specifies the sender.</param>
        /// <param name="e">Specifies the arguments.</param>
        private void treeView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            if (this.treeView == null || this.treeView.FocusedNode == null)
            {
                return;
            }

            // In case the previously focused element was a text edit or display control
            // the opened edit control for display item must be given the focus. 
            var elementToFocus =
                LayoutHelper.FindElement(
                    this.treeView, x => x is BaseEdit && this.treeView.FocusedNode.Content == x.DataContext);

            // the base edit in WPF has several children. But only the outer control has
            // the datacontext set correctly.
            if (elementToFocus == null || elementToFocus as BaseEdit == null || !((BaseEdit)elementToFocus).IsEditorActive)
            {
                return;
            }

            elementToFocus.Focus();
        }

        /// <summary>
        /// Handles the change of the selected element.
        /// </summary>
        /// <param name="d">Specifies the dependecy object with the dependecy property.</param>
        /// <param name="e">Specifies the event with the old and new valued.</param>
        private static void SelectedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ExtendedControl)d;
            // A value that is not an IBaseElement sets Element to null.
            control.viewModel.Element = e.NewValue as IBaseElement;
        }

        /// <summary>
        /// Handles the change of the basic view model.
        /// </summary>
        /// <param name="d">Specifies the dependecy object with the dependecy property.</param>
        /// <param name="e">Specifies the event with the old and new valued.</param>
        private static void BaseViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ExtendedControl)d;
            var dialogVM = e.NewValue as IEntityPropertyViewModel;
            // Values that are not IEntityPropertyViewModel, including null, are ignored, so the
            // previous DialogViewModel stays in place.
            if (dialogVM != null)
            {
                control.viewModel.DialogViewModel = dialogVM;
            }
        }

        /// <summary>
        /// Shows a row's in-place editor, the template in the toggle's Tag, in an adorner over the
        /// row's cell when the toggle's edit mode turns on; closing the adorner ends the edit mode.
        /// When the edit mode ends, the adorner is taken off the layer it was added to, which
        /// holds it even if the cell has left the tree by then, as when an accepted path rebuilds
        /// the row.
        /// </summary>
        /// <param name="sender">Specifies the toggle, bound to the edit mode of the row.</param>
        /// <param name="e">Specifies the arguments.</param>
        private void EditModeToggle_Checked(object sender, RoutedEventArgs e)
        {
            var toggle = (ToggleButton)sender;
            var cell = (FrameworkElement)toggle.TemplatedParent;
            var editor = new ContentPresenter { Content = ((DataTemplate)toggle.Tag).LoadContent(), DataContext = toggle.DataContext };
            var adorner = new FrameworkElementAdorner(editor, cell) { HasPopupBehavior = true };
            var layer = AdornerLayer.GetAdornerLayer(cell);
            RoutedEventHandler hide = null;
            hide = (s, args) =>
            {
                toggle.Unchecked -= hide;
                layer.Remove(adorner);
            };
            toggle.Unchecked += hide;
            adorner.Unloaded += (s, args) => toggle.SetCurrentValue(ToggleButton.IsCheckedProperty, false);
            layer.Add(adorner);
        }

        /// <summary>
        /// Opens the selection dialog from the button of a reference cell: a reference entry of a
        /// list replaces its target, a reference property sets a new one.
        /// </summary>
        /// <param name="sender">Specifies the button info of the cell.</param>
        /// <param name="e">Specifies the arguments; their source is the clicked button in the row.</param>
        private void ReferenceButton_Click(object sender, RoutedEventArgs e)
        {
            var row = ((FrameworkElement)e.OriginalSource).DataContext;
            var entry = row as ObjectReferenceListElement;
            var command = entry != null ? entry.ReplaceARPathBySelectionCommand : ((ORPropertyDescriptorViewModel)row).SetCommand;
            if (command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        private void TreeView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a popup on the focused row is open, every key goes to the popup and none of
            // the navigation below runs. Without a focused row there is no popup, and Right and
            // Left have no node to expand or collapse.
            var focusedRow = this.treeView.FocusedNode == null ? null : this.treeView.FocusedNode.Content;
            var focusedTreeViewNode = focusedRow as IHasPopup;
            if (focusedTreeViewNode != null && focusedTreeViewNode.IsPopupOpened)
            {
                return;
            }

            if (e.Key == Key.Tab)
            {
                // Tab is never marked as handled: focus is first placed on the boundary border,
                // and WPF then continues the tab move from that border out of the tree.
                if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    this.previousFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
                else
                {
                    this.nextFocusedElementBorder.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }

            if (e.Key == Key.Up)
            {
                this.treeView.MovePrevRow();
                e.Handled = true;
            }

            if (e.Key == Key.Down)
            {
                this.treeView.MoveNextRow();
                e.Handled = true;
            }

            // Right expands only a collapsed node that has children; in every other case the key
            // falls through to the grid, for example to move between cells. In the focused row's
            // text box, such as a list's filter, Right and Left move the caret; a text box that
            // kept the focus after Up or Down moved to a row without one does not hold them back.
            if (e.OriginalSource is TextBoxBase && ((FrameworkElement)e.OriginalSource).DataContext == focusedRow)
            {
                return;
            }

            if (e.Key == Key.Right)
            {
                var selectedNode = focusedRow as ITreeViewModelElement;
                if (selectedNode != null)
                {
                    if (selectedNode.HasChildren)
                    {
                        if (!selectedNode.IsExpanded)
                        {
                            this.treeView.ExpandNode(this.treeView.FocusedNode.RowHandle);
                            e.Handled = true;
                        }
                    }
                }
            }

            if (e.Key != Key.Left)
            {
                return;
            }

            var focusedNode = focusedRow as ITreeViewModelElement;
            // Left collapses only an expanded node that has children; otherwise the key is left to
            // the grid.
            if (focusedNode == null || !focusedNode.HasChildren || !focusedNode.IsExpanded)
            {
                return;
            }

            this.treeView.CollapseNode(this.treeView.FocusedNode.RowHandle);
            e.Handled = true;
        }

        private void treeView_NodeExpanding(object sender, TreeListNodeAllowEventArgs e)
        {
            // Prevent numeric keys (+,-) to cause expand/collapse
            if (Keyboard.IsKeyDown(Key.Add) || Keyboard.IsKeyDown(Key.Subtract) || Keyboard.IsKeyDown(Key.OemMinus))
            {
                e.Allow = false;
                return;
            }

            // Expansions that this control starts itself are skipped; the view model already holds
            // the state in that case.
            if (!this.nodeOperationInProgress)
            {
                // Setting IsExpanded can change bound data across several rows; the data update
                // batches those changes into a single refresh.
                this.extendedTree.BeginDataUpdate();
                this.UpdateNodeExpandState(e.Node, true);
                this.extendedTree.EndDataUpdate();
            }
        }

        private void treeView_NodeCollapsing(object sender, TreeListNodeAllowEventArgs e)
        {
            // Prevent numeric keys (+,-) to cause expand/collapse
            if (Keyboard.IsKeyDown(Key.Add) || Keyboard.IsKeyDown(Key.Subtract) || Keyboard.IsKeyDown(Key.OemMinus))
            {
                e.Allow = false;
                return;
            }

            if (!this.nodeOperationInProgress)
            {
                this.UpdateNodeExpandState(e.Node, false);
            }
        }

        private void TreeViewNodeCollapsed(object sender, TreeListNodeEventArgs e)
        {
            // During an operation started by UpdateNodeExpandState, that method refreshes the
            // buttons itself, so the refresh is skipped here.
            if (!this.nodeOperationInProgress)
            {
                this.UpdateNodeExpandButtonState(e.Node);
            }
        }

        private void TreeViewNodeExpanded(object sender, TreeListNodeEventArgs e)
        {
            if (!this.nodeOperationInProgress)
            {
                this.extendedTree.BeginDataUpdate();
                this.UpdateNodeExpandButtonState(e.Node.Nodes);
                this.extendedTree.EndDataUpdate();
            }
        }

        private void TreeViewLoaded(object sender, RoutedEventArgs e)
        {
            // At load time the expand buttons are set for the whole tree, because the expand and
            // collapse events have not fired yet.
            this.UpdateNodeExpandButtonState(this.treeView.Nodes);
        }
    }
}
