// Stand-in for DevExpress's TreeListControl and TreeListView: the view builds one TreeListNode per item of its
// control's ItemsSource (with child nodes along ChildNodesPath), keeps the focused node and raises the node events on
// expand and collapse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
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
    public class TreeListSelectionChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A node of a tree list: one data item and its child nodes.
    /// </summary>
    public class TreeListNode
    {
        /// <summary>Creates a node for <paramref name="content"/>.</summary>
        internal TreeListNode(object content)
        {
            Content = content;
        }

        /// <summary>Gets the data item.</summary>
        public object Content { get; private set; }

        /// <summary>Gets the row handle: the node's index among the top-level nodes.</summary>
        public int RowHandle { get; internal set; }

        /// <summary>Gets whether the last filter pass hid the node.</summary>
        public bool IsFiltered { get; internal set; }

        /// <summary>Gets the child nodes.</summary>
        public List<TreeListNode> Nodes { get; } = new List<TreeListNode>();

        /// <summary>Gets or sets whether the expand button is shown.</summary>
        public DefaultBoolean IsExpandButtonVisible { get; set; }

        /// <summary>Gets or sets whether the children are shown.</summary>
        internal bool IsExpanded { get; set; }
    }

    /// <summary>
    /// A column of a <see cref="TreeListControl"/>.
    /// </summary>
    public class TreeListColumn : FrameworkContentElement
    {
        /// <summary>Gets or sets the name of the shown data property.</summary>
        public string FieldName { get; set; }

        /// <summary>Gets or sets the template of the column's cells.</summary>
        public DataTemplate CellTemplate { get; set; }
    }

    /// <summary>
    /// A tree list: its top-level items, columns and view.
    /// </summary>
    public class TreeListControl : DataControlBase<TreeListView, TreeListColumn>
    {
        /// <summary>Starts a batch of data changes; the stand-in applies changes at once, so nothing waits.</summary>
        public void BeginDataUpdate()
        {
        }

        /// <summary>Ends a batch of data changes.</summary>
        public void EndDataUpdate()
        {
        }
    }

    /// <summary>
    /// The view of a <see cref="TreeListControl"/>: a list of its nodes whose selected node is the focused one.
    /// </summary>
    public class TreeListView : DataViewBase
    {
        private TableViewSelectMode multiSelectMode;

        /// <summary>Creates the view and its data provider.</summary>
        public TreeListView()
        {
            Nodes = new List<TreeListNode>();
            DisplayMemberPath = "Content";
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
        public new event TreeListSelectionChangedEventHandler SelectionChanged;

        /// <summary>Gets or sets the name of the property that holds a row's child rows.</summary>
        public string ChildNodesPath { get; set; }

        /// <summary>Gets the top-level nodes.</summary>
        public List<TreeListNode> Nodes { get; private set; }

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
            return rowHandle >= 0 && rowHandle < Nodes.Count ? Nodes[rowHandle] : null;
        }

        /// <summary>Returns the first node whose content is <paramref name="content"/>, null when there is none.</summary>
        public TreeListNode GetNodeByContent(object content)
        {
            return AllNodes().FirstOrDefault(n => Equals(n.Content, content));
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

        /// <summary>Expands every node.</summary>
        public void ExpandAllNodes()
        {
            foreach (var node in AllNodes().ToList())
            {
                SetExpanded(node, true);
            }
        }

        internal override void SetSource(IEnumerable source)
        {
            Nodes = source == null ? new List<TreeListNode>() : source.Cast<object>().Select(CreateNode).ToList();
            for (int i = 0; i < Nodes.Count; i++)
            {
                Nodes[i].RowHandle = i;
            }

            ItemsSource = Nodes;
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
            SelectionChanged?.Invoke(this, new TreeListSelectionChangedEventArgs());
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

        private TreeListNode CreateNode(object item)
        {
            var node = new TreeListNode(item);
            var property = item == null || string.IsNullOrEmpty(ChildNodesPath) ? null : item.GetType().GetProperty(ChildNodesPath);
            var children = property == null ? null : property.GetValue(item) as IEnumerable;
            if (children != null)
            {
                node.Nodes.AddRange(children.Cast<object>().Select(CreateNode));
            }

            return node;
        }

        private IEnumerable<TreeListNode> AllNodes()
        {
            foreach (var top in Nodes)
            {
                var iterator = new TreeListNodeIterator(top, false);
                while (iterator.MoveNext())
                {
                    yield return iterator.Current;
                }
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
            var visible = new List<TreeListNode>();
            foreach (var top in view.Nodes.Where(n => !n.IsFiltered))
            {
                var iterator = new TreeListNodeIterator(top, true);
                while (iterator.MoveNext())
                {
                    visible.Add(iterator.Current);
                }
            }

            return visible.IndexOf(node);
        }
    }

    /// <summary>
    /// Supplies a tree list view's nodes and decides which pass the filter. The stand-in applies no filter of its
    /// own, so every node passes; derived providers override the filter steps.
    /// </summary>
    public class TreeListDataProvider
    {
        /// <summary>Creates the provider of <paramref name="view"/>.</summary>
        public TreeListDataProvider(TreeListView view)
        {
            NodesInfo = new TreeListNodesInfo(view);
        }

        /// <summary>Gets the node lookup.</summary>
        protected TreeListNodesInfo NodesInfo { get; private set; }

        /// <summary>Returns the row's index among the visible rows, -1 when it is not valid or not visible.</summary>
        public virtual int GetRowVisibleIndexByHandle(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? NodesInfo.GetVisibleIndexByNode(NodesInfo.GetNodeByRowHandle(rowHandle)) : -1;
        }

        /// <summary>Filters the children of <paramref name="parent"/> and their descendants.</summary>
        protected virtual void DoFilterNodesCore(TreeListNode parent)
        {
            foreach (var node in parent.Nodes)
            {
                node.IsFiltered = DoFilterNode(node);
                DoFilterNodesCore(node);
            }
        }

        /// <summary>Returns whether the filter hides <paramref name="node"/>.</summary>
        protected virtual bool DoFilterNode(TreeListNode node)
        {
            return !CalcNodeVisibility(node);
        }

        /// <summary>Returns whether <paramref name="node"/> passes the filter; with no filter, always true.</summary>
        protected bool CalcNodeVisibility(TreeListNode node)
        {
            return true;
        }

        /// <summary>Returns whether a node has the given row handle.</summary>
        protected bool IsValidRowHandle(int rowHandle)
        {
            return NodesInfo.GetNodeByRowHandle(rowHandle) != null;
        }
    }
}
