// Stand-in for DevExpress's GridControl and TableView: the grid keeps ItemsSource, Columns and View and shows the
// view; the view is a list box whose selected row is the focused row, each row one cell per column. A table view
// focuses its first row whenever it has rows and none is focused.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Utils;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Handles <see cref="DataViewBase.FocusedRowChanged"/>.</summary>
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>Handles <see cref="TableView.CellValueChanging"/>.</summary>
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>Handles <see cref="TreeListView.RowDoubleClick"/>.</summary>
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);

    /// <summary>
    /// The row focused before and after a change.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public FocusedRowChangedEventArgs(object oldRow, object newRow)
        {
            OldRow = oldRow;
            NewRow = newRow;
        }

        /// <summary>Gets the row focused before.</summary>
        public object OldRow { get; private set; }

        /// <summary>Gets the row focused now.</summary>
        public object NewRow { get; private set; }
    }

    /// <summary>
    /// Arguments of a cell value change.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A double click on a row; setting Handled stops further handling of the click.
    /// </summary>
    public class RowDoubleClickEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public RowDoubleClickEventArgs(TableViewHitInfo hitInfo)
        {
            HitInfo = hitInfo;
        }

        /// <summary>Gets what was clicked.</summary>
        public TableViewHitInfo HitInfo { get; private set; }

        /// <summary>Gets or sets whether the click is handled.</summary>
        public bool Handled { get; set; }
    }

    /// <summary>
    /// The part of a view that a point falls on.
    /// </summary>
    public enum TableViewHitTest
    {
        /// <summary>Not on a row.</summary>
        None,

        /// <summary>A cell of a row.</summary>
        RowCell,

        /// <summary>The indicator at the start of a row.</summary>
        RowIndicator
    }

    /// <summary>
    /// What an element of a view belongs to.
    /// </summary>
    public class TableViewHitInfo
    {
        /// <summary>Creates the hit information.</summary>
        public TableViewHitInfo(TableViewHitTest hitTest, int rowHandle)
        {
            HitTest = hitTest;
            RowHandle = rowHandle;
        }

        /// <summary>Gets the part hit.</summary>
        public TableViewHitTest HitTest { get; private set; }

        /// <summary>Gets whether a row cell was hit.</summary>
        public bool InRowCell
        {
            get { return HitTest == TableViewHitTest.RowCell; }
        }

        /// <summary>Gets the handle (index) of the row hit, -1 for none.</summary>
        public int RowHandle { get; private set; }
    }

    /// <summary>
    /// How the keyboard moves through a table view.
    /// </summary>
    public enum GridViewNavigationStyle
    {
        /// <summary>No focus moves.</summary>
        None,

        /// <summary>Focus moves by row.</summary>
        Row
    }

    /// <summary>
    /// How many rows or cells can be selected.
    /// </summary>
    public enum TableViewSelectMode
    {
        /// <summary>One row.</summary>
        None,

        /// <summary>Several rows.</summary>
        Row,

        /// <summary>Several cells.</summary>
        Cell
    }

    /// <summary>
    /// A row of a view: the item container of its list.
    /// </summary>
    public class GridRow : ListBoxItem
    {
        /// <summary>Focuses the row before a cell's editor takes a plain click, as a click on any cell focuses its row.</summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var list = ItemsControl.ItemsControlFromItemContainer(this) as ListBox;
            if (!IsSelected && list != null && Keyboard.Modifiers == ModifierKeys.None)
            {
                list.SelectedItem = list.ItemContainerGenerator.ItemFromContainer(this);
            }
        }

        /// <summary>Selects the row, but leaves a double click unhandled for the input bindings and handlers above.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            var handled = e.Handled;
            base.OnMouseLeftButtonDown(e);
            if (e.ClickCount == 2)
            {
                e.Handled = handled;
            }
        }
    }

    /// <summary>
    /// What a cell's template binds to: <c>RowData.Row</c> is the data item of the cell's row.
    /// </summary>
    public class GridCellData
    {
        internal GridCellData(object row)
        {
            Row = row;
        }

        /// <summary>Gets the row's data, which is this object.</summary>
        public GridCellData RowData
        {
            get { return this; }
        }

        /// <summary>Gets the data item of the row.</summary>
        public object Row { get; private set; }
    }

    /// <summary>
    /// The content of a row; a target for row styles.
    /// </summary>
    public class GridRowContent : Control
    {
    }

    /// <summary>
    /// The editor of a cell.
    /// </summary>
    public class CellEditor : Control
    {
    }

    /// <summary>
    /// Shared part of the views: a list box of rows whose selected item is the focused row.
    /// </summary>
    public abstract class DataViewBase : ListBox
    {
        private object focusedRow;
        private string searchString;

        /// <summary>Creates the view; rows take its width, which the columns share.</summary>
        protected DataViewBase()
        {
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
        }

        /// <summary>Raised when the focused row changed.</summary>
        public event FocusedRowChangedEventHandler FocusedRowChanged;

        /// <summary>Gets or sets whether the columns fill the width.</summary>
        public bool AutoWidth { get; set; }

        /// <summary>Gets or sets the typed search text that the first column's value of a row must contain (case
        /// ignored; null or empty lets every row pass); setting it filters the rows of a tree list view.</summary>
        public string SearchString
        {
            get
            {
                return searchString;
            }

            set
            {
                searchString = value;
                OnSearchStringChanged();
            }
        }

        /// <summary>Identifies <see cref="FocusedRow"/>, which binds two-way by default.</summary>
        public static readonly DependencyProperty FocusedRowProperty = DependencyProperty.Register(
            "FocusedRow",
            typeof(object),
            typeof(DataViewBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataViewBase)d).SelectedItem = ((DataViewBase)d).ToItem(e.NewValue)));

        /// <summary>Gets or sets the focused row (a data item).</summary>
        public object FocusedRow
        {
            get { return GetValue(FocusedRowProperty); }
            set { SetValue(FocusedRowProperty, value); }
        }

        /// <summary>Gets or sets the owning control's columns.</summary>
        internal IEnumerable<GridColumnBase> Columns { get; set; } = Enumerable.Empty<GridColumnBase>();

        /// <summary>Tells which row, if any, <paramref name="d"/> lies in, a tree row's expander aside; a tree row's handle is its node's.</summary>
        public TableViewHitInfo CalcHitInfo(DependencyObject d)
        {
            var row = d == null ? null : ContainerFromElement(this, d) as GridRow;
            var node = row == null ? null : ItemContainerGenerator.ItemFromContainer(row) as TreeListNode;
            return row == null || (d is Visual && node?.Expander != null && node.Expander.IsAncestorOf(d))
                ? new TableViewHitInfo(TableViewHitTest.None, -1)
                : new TableViewHitInfo(TableViewHitTest.RowCell, node != null ? node.RowHandle : ItemContainerGenerator.IndexFromContainer(row));
        }

        /// <summary>Focuses the next row, if any.</summary>
        public void MoveNextRow()
        {
            if (SelectedIndex + 1 < Items.Count)
            {
                SelectedIndex++;
            }
        }

        /// <summary>Focuses the previous row, if any.</summary>
        public void MovePrevRow()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;
            }
        }

        /// <summary>Shows <paramref name="source"/> as the rows; called by the owning control.</summary>
        internal abstract void SetSource(IEnumerable source);

        /// <summary>Filters the rows by <see cref="SearchString"/>; a table view shows every row.</summary>
        internal virtual void OnSearchStringChanged()
        {
        }

        /// <summary>Maps a list item to its data row.</summary>
        internal virtual object ToRow(object item)
        {
            return item;
        }

        /// <summary>Maps a data row to its list item.</summary>
        internal virtual object ToItem(object row)
        {
            return row;
        }

        /// <summary>Returns what the first cell of <paramref name="item"/>'s row shows; a view can add to it.</summary>
        internal virtual UIElement FirstCell(object item, UIElement cell)
        {
            return cell;
        }

        /// <summary>Fills a row with one cell per column: the column's cell template over a <see cref="GridCellData"/>,
        /// else a text bound through the column's binding or field.</summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var cells = new System.Windows.Controls.Grid();
            var data = new GridCellData(ToRow(item));
            foreach (var column in Columns)
            {
                var width = (column as GridColumn)?.Width ?? 0;
                cells.ColumnDefinitions.Add(new ColumnDefinition { Width = width > 0 ? new GridLength(width) : new GridLength(1, GridUnitType.Star) });
                var binding = column is GridColumn ? ((GridColumn)column).DisplayMemberBinding : new Binding("RowData.Row." + ((TreeListColumn)column).FieldName);
                UIElement cell = new ContentPresenter { Content = data, ContentTemplate = column.CellTemplate };
                if (column.CellTemplate == null && binding != null)
                {
                    var text = new TextBlock { DataContext = data, VerticalAlignment = VerticalAlignment.Center };
                    text.SetBinding(TextBlock.TextProperty, binding);
                    cell = text;
                }

                cell = cells.Children.Count == 0 ? FirstCell(item, cell) : cell;
                System.Windows.Controls.Grid.SetColumn(cell, cells.Children.Count);
                cells.Children.Add(cell);
            }

            ((GridRow)element).Content = cells;
        }

        /// <summary>Makes a <see cref="GridRow"/> the container of each item.</summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new GridRow();
        }

        /// <summary>Tells whether an item is a <see cref="GridRow"/> already.</summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is GridRow;
        }

        /// <summary>Raises <see cref="FocusedRowChanged"/> when the selection moved the focused row.</summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            var old = focusedRow;
            focusedRow = ToRow(SelectedItem);
            SetCurrentValue(FocusedRowProperty, focusedRow);
            if (!Equals(old, focusedRow))
            {
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(old, focusedRow));
            }
        }
    }

    /// <summary>
    /// A flat view of a <see cref="GridControl"/>'s rows.
    /// </summary>
    public class TableView : DataViewBase
    {
        /// <summary>Raised while a cell value is edited; the stand-in edits no cells, so it keeps no handlers.</summary>
        public event CellValueChangedEventHandler CellValueChanging
        {
            add { }
            remove { }
        }

        /// <summary>Gets or sets whether the group panel is shown.</summary>
        public bool ShowGroupPanel { get; set; }

        /// <summary>Gets or sets how the keyboard moves through the view.</summary>
        public GridViewNavigationStyle NavigationStyle { get; set; }

        /// <summary>Gets or sets the style of the rows' content.</summary>
        public Style RowStyle { get; set; }

        /// <summary>Commits the open cell editor; the stand-in has none, so nothing happens.</summary>
        public void PostEditor()
        {
        }

        internal override void SetSource(IEnumerable source)
        {
            ItemsSource = source;
        }

        /// <summary>Focuses the first row when the rows changed and none is focused, also when the focused one left.</summary>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            FocusFirstRow();
        }

        /// <summary>Focuses the first row when the focused one was unselected, after telling of the change.</summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            FocusFirstRow();
        }

        private void FocusFirstRow()
        {
            if (SelectedIndex < 0 && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }
    }

    /// <summary>
    /// Base of the grid and the tree list: keeps the rows, columns and view, and shows the view.
    /// </summary>
    /// <typeparam name="TView">The view type.</typeparam>
    /// <typeparam name="TColumn">The column type.</typeparam>
    public abstract class DataControlBase<TView, TColumn> : ContentControl
        where TView : DataViewBase
        where TColumn : GridColumnBase
    {
        /// <summary>Identifies <see cref="ItemsSource"/>.</summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource",
            typeof(object),
            typeof(DataControlBase<TView, TColumn>),
            new PropertyMetadata(null, (d, e) => ((DataControlBase<TView, TColumn>)d).View?.SetSource(e.NewValue as IEnumerable)));

        /// <summary>Gets or sets the rows (an enumerable).</summary>
        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>Creates the control; a change of the columns redraws the rows.</summary>
        protected DataControlBase()
        {
            Columns.CollectionChanged += (s, e) => View?.Items.Refresh();
        }

        /// <summary>Gets the columns.</summary>
        public ObservableCollection<TColumn> Columns { get; } = new ObservableCollection<TColumn>();

        /// <summary>Gets or sets the view, which shows the rows.</summary>
        public TView View
        {
            get
            {
                return Content as TView;
            }

            set
            {
                Content = value;
                if (value != null)
                {
                    value.Columns = Columns;
                    value.SetSource(ItemsSource as IEnumerable);
                }
            }
        }
    }

    /// <summary>
    /// A grid of rows in a table view.
    /// </summary>
    public class GridControl : DataControlBase<TableView, GridColumn>
    {
    }

    /// <summary>
    /// Base of the grid columns; holds the properties styles set.
    /// </summary>
    public class GridColumnBase : FrameworkContentElement
    {
        /// <summary>Identifies the column's read-only state.</summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly", typeof(bool), typeof(GridColumnBase), new PropertyMetadata(false));

        /// <summary>Identifies <see cref="CellTemplate"/>.</summary>
        public static readonly DependencyProperty CellTemplateProperty =
            DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(GridColumnBase));

        /// <summary>Gets or sets the template of the column's cells.</summary>
        public DataTemplate CellTemplate
        {
            get { return (DataTemplate)GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }
    }

    /// <summary>
    /// A column of a <see cref="GridControl"/>.
    /// </summary>
    public class GridColumn : GridColumnBase
    {
        /// <summary>Gets or sets the binding of the shown value.</summary>
        public BindingBase DisplayMemberBinding { get; set; }

        /// <summary>Gets or sets the header.</summary>
        public object Header { get; set; }

        /// <summary>Gets or sets whether the column can be moved.</summary>
        public DefaultBoolean AllowMoving { get; set; }

        /// <summary>Gets or sets whether the cells can be edited.</summary>
        public DefaultBoolean AllowEditing { get; set; }

        /// <summary>Gets or sets the minimum width.</summary>
        public double MinWidth { get; set; }

        /// <summary>Gets or sets the width.</summary>
        public double Width { get; set; }
    }
}
