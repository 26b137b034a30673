// Stand-in for DevExpress's TreeListControl and TreeListView: the view keeps one TreeListNode per item of its
// control's ItemsSource (with child nodes along ChildNodesPath), following their collection changes, lists the visible
// nodes depth first with an expander, keeps the focused node, raises the node events on expand and collapse, and
// filters the nodes by the search string through its data provider.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Utils;
using DevExpress.Xpf.Grid.TreeList;

namespace DevExpress.Xpf.Grid
{
    /// <summary>Handles node events.</summary>
    public delegate void TreeListNodeEventHandler(object sender, TreeListNodeEventArgs e);

    /// <summary>Handles node events that can be refused.</summary>
    public delegate void TreeListNodeAllowEventHandler(object sender, TreeListNodeAllowEventArgs e);

    /// <summary>
    /// The node an event is about.
    /// </summary>
    public class TreeListNodeEventArgs : EventArgs
    {
        /// <summary>Creates the arguments.</summary>
        public TreeListNodeEventArgs(TreeListNode node)
        {
            Node = node;
        }

        /// <summary>Gets the node.</summary>
        public TreeListNode Node { get; private set; }
    }

    /// <summary>
    /// A node event that a handler can refuse by setting <see cref="Allow"/> to false.
    /// </summary>
    public class TreeListNodeAllowEventArgs : TreeListNodeEventArgs
    {
        /// <summary>Creates the arguments, allowed by default.</summary>
        public TreeListNodeAllowEventArgs(TreeListNode node)
            : base(node)
        {
            Allow = true;
        }

        /// <summary>Gets or sets whether the action goes ahead.</summary>
        public bool Allow { get; set; }
    }

    /// <summary>Handles selection changes of a tree list.</summary>
    public delegate void TreeListSelectionChangedEventHandler(object sender, TreeListSelectionChangedEventArgs e);

    /// <summary>
    /// Arguments of a selection change in a tree list.
    /// </summary>
    public class TreeListSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// A node of a tree list: one data item and its child nodes, which follow the item's child collection.
    /// </summary>
    public class TreeListNode
    {
        private readonly TreeListView view;
        private IEnumerable source;
        private DefaultBoolean isExpandButtonVisible;

        /// <summary>Creates a node for <paramref name="content"/> at the given depth (-1 for the view's root).</summary>
        internal TreeListNode(object content, TreeListView view, int level)
        {
            Content = content;
            this.view = view;
            Level = level;
        }

        /// <summary>Gets the data item.</summary>
        public object Content { get; private set; }

        /// <summary>Gets the row handle: a number the view gives each of its nodes.</summary>
        public int RowHandle { get; internal set; }

        /// <summary>Gets whether the last filter pass hid the node.</summary>
        public bool IsFiltered
        {
            get { return !IsVisible; }
        }

        /// <summary>Gets the child nodes.</summary>
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();

        /// <summary>Gets or sets whether the expand button is shown; Default shows it when the node has children.</summary>
        public DefaultBoolean IsExpandButtonVisible
        {
            get
            {
                return isExpandButtonVisible;
            }

            set
            {
                isExpandButtonVisible = value;
                ShowExpander();
            }
        }

        /// <summary>Gets or sets whether the children are shown.</summary>
        internal bool IsExpanded { get; set; }

        /// <summary>Gets or sets whether the node passes the filter; each filter pass sets it.</summary>
        internal bool IsVisible { get; set; } = true;

        /// <summary>Gets the depth: 0 for a top-level node.</summary>
        internal int Level { get; private set; }

        /// <summary>Gets or sets the expand button of the node's row, null while it has none.</summary>
        internal Button Expander { get; set; }

        /// <summary>Makes the child nodes follow <paramref name="items"/> and its collection changes; null drops them.</summary>
        internal void Follow(IEnumerable items)
        {
            var observed = source as INotifyCollectionChanged;
            if (observed != null)
            {
                observed.CollectionChanged -= SourceChanged;
            }

            source = items;
            observed = items as INotifyCollectionChanged;
            if (observed != null)
            {
                observed.CollectionChanged += SourceChanged;
            }

            Load();
        }

        /// <summary>Shows the expand button after <see cref="IsExpandButtonVisible"/> and the expanded state.</summary>
        internal void ShowExpander()
        {
            if (Expander != null)
            {
                var shown = IsExpandButtonVisible == DefaultBoolean.True || (IsExpandButtonVisible == DefaultBoolean.Default && Nodes.Count > 0);
                Expander.Visibility = shown ? Visibility.Visible : Visibility.Hidden;
                Expander.Content = IsExpanded ? "-" : "+";
            }
        }

        private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Load();
            view.Refresh();
        }

        /// <summary>Builds the child nodes from the source, keeping the nodes of the very items still there.</summary>
        private void Load()
        {
            var old = Nodes.ToLookup(n => n.Content);
            var kept = new HashSet<TreeListNode>();
            Nodes.Clear();
            foreach (var item in source == null ? Enumerable.Empty<object>() : source.Cast<object>())
            {
                Nodes.Add(old[item].FirstOrDefault(n => ReferenceEquals(n.Content, item) && kept.Add(n)) ?? view.CreateNode(item, Level + 1));
            }

            foreach (var gone in old.SelectMany(n => n).Where(n => !kept.Contains(n)))
            {
                gone.Follow(null);
                view.Forget(gone);
            }

            ShowExpander();
        }
    }

    /// <summary>
    /// A column of a <see cref="TreeListControl"/>.
    /// </summary>
    public class TreeListColumn : GridColumnBase
    {
        /// <summary>Gets or sets the name of the shown data property.</summary>
        public string FieldName { get; set; }
    }

    /// <summary>
    /// A tree list: its top-level items, columns and view.
    /// </summary>
    public class TreeListControl : DataControlBase<TreeListView, TreeListColumn>
    {
        /// <summary>Starts a batch of data changes: the rows wait for the matching <see cref="EndDataUpdate"/>.</summary>
        public void BeginDataUpdate()
        {
            View?.BeginDataUpdate();
        }

        /// <summary>Ends a batch of data changes; the last end filters the nodes and redraws the rows.</summary>
        public void EndDataUpdate()
        {
            View?.EndDataUpdate();
        }
    }

    /// <summary>
    /// The view of a <see cref="TreeListControl"/>: a list of its visible nodes whose selected node is the focused one.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        /// <summary>Identifies <see cref="SelectionChanged"/>.</summary>
        public static new readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Direct, typeof(TreeListSelectionChangedEventHandler), typeof(TreeListView));

        private readonly TreeListNode root;
        private readonly ObservableCollection<TreeListNode> rows = new ObservableCollection<TreeListNode>();
        private readonly Dictionary<int, TreeListNode> handles = new Dictionary<int, TreeListNode>();
        private TableViewSelectMode multiSelectMode;
        private int nextHandle;
        private int updates;

        /// <summary>Creates the view and its data provider.</summary>
        public TreeListView()
        {
            root = new TreeListNode(null, this, -1) { IsExpanded = true };
            ItemsSource = rows;
            DataProvider = CreateDataProvider();
        }

        /// <summary>Raised before a node expands; a handler can refuse it.</summary>
        public event TreeListNodeAllowEventHandler NodeExpanding;

        /// <summary>Raised after a node expanded.</summary>
        public event TreeListNodeEventHandler NodeExpanded;

        /// <summary>Raised before a node collapses; a handler can refuse it.</summary>
        public event TreeListNodeAllowEventHandler NodeCollapsing;

        /// <summary>Raised after a node collapsed.</summary>
        public event TreeListNodeEventHandler NodeCollapsed;

        /// <summary>Raised on a double click on a row.</summary>
        public event RowDoubleClickEventHandler RowDoubleClick;

        /// <summary>Raised when the selected rows changed.</summary>
        public new event TreeListSelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        /// <summary>Gets or sets the name of the property that holds a row's child rows.</summary>
        public string ChildNodesPath { get; set; }

        /// <summary>Gets the top-level nodes.</summary>
        public List<TreeListNode> Nodes
        {
            get { return root.Nodes; }
        }

        /// <summary>Gets the focused node, null when none.</summary>
        public TreeListNode FocusedNode
        {
            get { return SelectedItem as TreeListNode; }
        }

        /// <summary>Gets or sets whether several rows can be selected (anything but None allows it).</summary>
        public TableViewSelectMode MultiSelectMode
        {
            get
            {
                return multiSelectMode;
            }

            set
            {
                multiSelectMode = value;
                SelectionMode = value == TableViewSelectMode.None ? SelectionMode.Single : SelectionMode.Extended;
            }
        }

        /// <summary>Gets the data items of the selected nodes.</summary>
        public IList SelectedRows
        {
            get { return SelectedItems.Cast<TreeListNode>().Select(n => n.Content).ToList(); }
        }

        /// <summary>Gets the data items of the selected nodes.</summary>
        public IList SelectedRowsSource
        {
            get { return SelectedRows; }
        }

        /// <summary>Gets the provider made by <see cref="CreateDataProvider"/>.</summary>
        internal TreeListDataProvider DataProvider { get; private set; }

        /// <summary>Returns the node with the given row handle, null when there is none.</summary>
        public TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            TreeListNode node;
            return handles.TryGetValue(rowHandle, out node) ? node : null;
        }

        /// <summary>Returns the first node whose content is <paramref name="content"/>, null when there is none.</summary>
        public TreeListNode GetNodeByContent(object content)
        {
            return AllNodes().FirstOrDefault(n => ReferenceEquals(n.Content, content));
        }

        /// <summary>Expands the node with the given row handle, unless a NodeExpanding handler refuses.</summary>
        public void ExpandNode(int rowHandle)
        {
            SetExpanded(GetNodeByRowHandle(rowHandle), true);
        }

        /// <summary>Collapses the node with the given row handle, unless a NodeCollapsing handler refuses.</summary>
        public void CollapseNode(int rowHandle)
        {
            SetExpanded(GetNodeByRowHandle(rowHandle), false);
        }

        /// <summary>Expands every node, redrawing the rows once.</summary>
        public void ExpandAllNodes()
        {
            BeginDataUpdate();
            foreach (var node in AllNodes().ToList())
            {
                SetExpanded(node, true);
            }

            EndDataUpdate();
        }

        internal override void SetSource(IEnumerable source)
        {
            root.Follow(source);
            Refresh();
        }

        /// <summary>Filters the nodes by the new search text.</summary>
        internal override void OnSearchStringChanged()
        {
            Refresh();
        }

        /// <summary>Holds back <see cref="Refresh"/> until the matching <see cref="EndDataUpdate"/>.</summary>
        internal void BeginDataUpdate()
        {
            updates++;
        }

        /// <summary>Ends a batch begun by <see cref="BeginDataUpdate"/>; the last end refreshes.</summary>
        internal void EndDataUpdate()
        {
            updates--;
            Refresh();
        }

        /// <summary>Makes a node for <paramref name="item"/> with the next row handle, and its child nodes.</summary>
        internal TreeListNode CreateNode(object item, int level)
        {
            var node = new TreeListNode(item, this, level) { RowHandle = nextHandle++ };
            handles[node.RowHandle] = node;
            var property = item == null || string.IsNullOrEmpty(ChildNodesPath) ? null : item.GetType().GetProperty(ChildNodesPath);
            node.Follow(property == null ? null : property.GetValue(item) as IEnumerable);
            return node;
        }

        /// <summary>Drops the row handle of a node that left the tree.</summary>
        internal void Forget(TreeListNode node)
        {
            handles.Remove(node.RowHandle);
        }

        /// <summary>Returns the nodes shown as rows: depth first, the children of expanded nodes, no filtered node.</summary>
        internal IEnumerable<TreeListNode> VisibleNodes()
        {
            var iterator = new TreeListNodeIterator(root, true);
            iterator.MoveNext();
            while (iterator.MoveNext())
            {
                yield return iterator.Current;
            }
        }

        /// <summary>Filters the nodes, then makes the rows the visible nodes, keeping the rows that stay.</summary>
        internal void Refresh()
        {
            if (updates > 0)
            {
                return;
            }

            DataProvider.FilterNodes(root);
            var visible = VisibleNodes().ToList();
            var keep = new HashSet<TreeListNode>(visible);
            for (int i = rows.Count - 1; i >= 0; i--)
            {
                if (!keep.Contains(rows[i]))
                {
                    rows.RemoveAt(i);
                }
            }

            var shown = new HashSet<TreeListNode>(rows);
            for (int i = 0; i < visible.Count; i++)
            {
                if (i == rows.Count || rows[i] != visible[i])
                {
                    if (shown.Contains(visible[i]))
                    {
                        rows.Move(rows.IndexOf(visible[i]), i);
                    }
                    else
                    {
                        rows.Insert(i, visible[i]);
                    }
                }
            }

            if (SelectedItem == null && FocusedRow != null)
            {
                SelectedItem = ToItem(FocusedRow);
            }
        }

        /// <summary>Puts the node's expand button, indented by depth, before its first cell.</summary>
        internal override UIElement FirstCell(object item, UIElement cell)
        {
            var node = (TreeListNode)item;
            node.Expander = new Button { Width = 16, Focusable = false, Margin = new Thickness(node.Level * 16, 0, 2, 0) };
            node.Expander.Click += (s, e) => SetExpanded(node, !node.IsExpanded);
            node.ShowExpander();
            return new DockPanel { Children = { node.Expander, cell } };
        }

        internal override object ToRow(object item)
        {
            var node = item as TreeListNode;
            return node == null ? null : node.Content;
        }

        internal override object ToItem(object row)
        {
            return GetNodeByContent(row);
        }

        /// <summary>Raises <see cref="SelectionChanged"/> after the list's own selection handling.</summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            RaiseEvent(new TreeListSelectionChangedEventArgs { RoutedEvent = SelectionChangedEvent });
        }

        /// <summary>Makes the data provider; derived views can supply their own.</summary>
        protected virtual TreeListDataProvider CreateDataProvider()
        {
            return new TreeListDataProvider(this);
        }

        /// <summary>Raises <see cref="RowDoubleClick"/> for a double click on a row.</summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var hitInfo = CalcHitInfo(e.OriginalSource as DependencyObject);
            if (hitInfo.InRowCell && RowDoubleClick != null)
            {
                var args = new RowDoubleClickEventArgs(hitInfo);
                RowDoubleClick(this, args);
                e.Handled |= args.Handled;
            }
        }

        private IEnumerable<TreeListNode> AllNodes()
        {
            var iterator = new TreeListNodeIterator(root, false);
            iterator.MoveNext();
            while (iterator.MoveNext())
            {
                yield return iterator.Current;
            }
        }

        private void SetExpanded(TreeListNode node, bool expand)
        {
            if (node == null || node.IsExpanded == expand)
            {
                return;
            }

            var args = new TreeListNodeAllowEventArgs(node);
            (expand ? NodeExpanding : NodeCollapsing)?.Invoke(this, args);
            if (!args.Allow)
            {
                return;
            }

            node.IsExpanded = expand;
            node.ShowExpander();
            Refresh();
            (expand ? NodeExpanded : NodeCollapsed)?.Invoke(this, new TreeListNodeEventArgs(node));
        }
    }
}

namespace DevExpress.Xpf.Grid.TreeList
{
    /// <summary>
    /// Walks a node and its descendants, depth first.
    /// </summary>
    public class TreeListNodeIterator
    {
        private readonly Stack<TreeListNode> pending = new Stack<TreeListNode>();
        private readonly bool visibleOnly;

        /// <summary>Creates an iterator from <paramref name="startNode"/>; with visibleOnly it skips the children of
        /// collapsed nodes and filtered nodes.</summary>
        public TreeListNodeIterator(TreeListNode startNode, bool visibleOnly)
        {
            this.visibleOnly = visibleOnly;
            if (startNode != null)
            {
                pending.Push(startNode);
            }
        }

        /// <summary>Gets the current node.</summary>
        public TreeListNode Current { get; private set; }

        /// <summary>Moves to the next node; false when there is none.</summary>
        public bool MoveNext()
        {
            Current = pending.Count > 0 ? pending.Pop() : null;
            if (Current != null && (!visibleOnly || Current.IsExpanded))
            {
                for (int i = Current.Nodes.Count - 1; i >= 0; i--)
                {
                    if (!visibleOnly || !Current.Nodes[i].IsFiltered)
                    {
                        pending.Push(Current.Nodes[i]);
                    }
                }
            }

            return Current != null;
        }
    }

    /// <summary>
    /// Finds nodes by row handle and their index among the visible rows.
    /// </summary>
    public class TreeListNodesInfo
    {
        private readonly TreeListView view;

        internal TreeListNodesInfo(TreeListView view)
        {
            this.view = view;
        }

        /// <summary>Returns the node with the given row handle, null when there is none.</summary>
        public TreeListNode GetNodeByRowHandle(int rowHandle)
        {
            return view.GetNodeByRowHandle(rowHandle);
        }

        /// <summary>Returns the node's index among the visible rows, -1 when it is not visible.</summary>
        public int GetVisibleIndexByNode(TreeListNode node)
        {
            return view.VisibleNodes().ToList().IndexOf(node);
        }
    }

    /// <summary>
    /// Supplies a tree list view's nodes and decides which pass the view's search string; derived providers
    /// override the filter steps.
    /// </summary>
    public class TreeListDataProvider
    {
        private readonly TreeListView view;

        /// <summary>Creates the provider of <paramref name="view"/>.</summary>
        public TreeListDataProvider(TreeListView view)
        {
            this.view = view;
            NodesInfo = new TreeListNodesInfo(view);
        }

        /// <summary>Gets the node lookup.</summary>
        protected TreeListNodesInfo NodesInfo { get; private set; }

        /// <summary>Returns the row's index among the visible rows, -1 when it is not valid or not visible.</summary>
        public virtual int GetRowVisibleIndexByHandle(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? NodesInfo.GetVisibleIndexByNode(NodesInfo.GetNodeByRowHandle(rowHandle)) : -1;
        }

        /// <summary>Runs a filter pass over the nodes below <paramref name="root"/>.</summary>
        internal void FilterNodes(TreeListNode root)
        {
            DoFilterNodesCore(root);
        }

        /// <summary>Filters the children of <paramref name="parent"/> and their descendants.</summary>
        protected virtual void DoFilterNodesCore(TreeListNode parent)
        {
            foreach (var node in parent.Nodes)
            {
                node.IsVisible = !DoFilterNode(node);
                DoFilterNodesCore(node);
            }
        }

        /// <summary>Returns whether the filter hides <paramref name="node"/>.</summary>
        protected virtual bool DoFilterNode(TreeListNode node)
        {
            return !CalcNodeVisibility(node);
        }

        /// <summary>Returns whether <paramref name="node"/> passes the filter: with a search string, whether the value of
        /// the first column's field contains it; with none, always true.</summary>
        protected bool CalcNodeVisibility(TreeListNode node)
        {
            if (string.IsNullOrEmpty(view.SearchString))
            {
                return true;
            }

            var column = view.Columns.OfType<TreeListColumn>().FirstOrDefault();
            var property = column == null || node.Content == null ? null : node.Content.GetType().GetProperty(column.FieldName);
            var value = property == null ? null : property.GetValue(node.Content);
            return value != null && value.ToString().IndexOf(view.SearchString, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>Returns whether a node has the given row handle.</summary>
        protected bool IsValidRowHandle(int rowHandle)
        {
            return NodesInfo.GetNodeByRowHandle(rowHandle) != null;
        }
    }
}
