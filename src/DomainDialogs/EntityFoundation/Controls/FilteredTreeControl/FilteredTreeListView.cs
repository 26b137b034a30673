using DevExpress.Xpf.Grid.TreeList;
using DevExpress.Xpf.Grid;
using torneTec.SystemDesk.Entities.AUTOSAR403.GenericStructure.GeneralTemplateClasses;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{
    /// <summary>
    /// Tree view that plugs in the data provider below, so filtering keeps the ancestors of
    /// matching nodes visible.
    /// </summary>
    public class FilteredTreeListView : TreeListView
    {
        protected override TreeListDataProvider CreateDataProvider()
        {
            return new FilteredTreeListDataProvider(this);
        }
    }

    public class FilteredTreeListDataProvider : TreeListDataProvider
    {
        public FilteredTreeListDataProvider(TreeListView view) : base(view) { }

        /// <summary>
        /// Invokes the specified node's filtering, then recursively applies this action to child nodes.
        /// </summary>
        /// <param name="parent"><see cref="TreeListNode"/></param>
        /// <remarks>DevEpress (TreeListDataProvider)</remarks>
        protected override void DoFilterNodesCore(TreeListNode parent)
        {
            // Children are filtered before their parent is touched. Any child that stays visible
            // forces the parent visible, so a match deep in the tree keeps its whole path shown.
            foreach (TreeListNode node in parent.Nodes)
            {
                DoFilterNode(node);
                DoFilterNodesCore(node);
                // A parent hidden by its own filter result becomes visible again here once one of
                // its children matches.
                if (!node.IsFiltered)
                    SetNodeVisibility(parent, true);
            }
        }

        /// <summary>
        /// Invokes the specified node's filtering. Returns whether the node is filtered or not.
        /// </summary>
        /// <param name="node"><see cref="TreeListNode"/></param>
        ///<remarks>DevExpress (TreeListDataProvider)</remarks>
        protected override bool DoFilterNode(TreeListNode node)
        {
            try
            {
                // The computed visibility is copied onto the view model, so view-model code can
                // see which elements pass the filter.
                bool visible = CalcNodeVisibility(node);

                SetNodeVisibility(node, visible);

                if (node.Content is ITreeElementViewModel)
                {
                    (node.Content as ITreeElementViewModel).IsVisible = visible;
                }
                // The grid expects true for "filtered out", which is the opposite of visible.
                return !visible;
            }
            catch
            {
                // If the filter cannot be evaluated for a node, the node is reported as filtered
                // out and no exception escapes.
                return true;
            }
        }

        PropertyInfo nodeVisiblePICore;
        private PropertyInfo NodeVisiblePI
        {
            get
            {
                // The reflection lookup runs once per provider; later calls reuse the cached
                // PropertyInfo.
                if (nodeVisiblePICore == null)
                {
                    nodeVisiblePICore = typeof(TreeListNode).GetProperty("IsVisible", BindingFlags.Instance | BindingFlags.NonPublic);
                }
                return nodeVisiblePICore;
            }
        }
        private void SetNodeVisibility(TreeListNode node, bool visible)
        {
            NodeVisiblePI.SetValue(node, visible, null);
        }

        /// <summary>
        /// Invokes the base method and further gets visible row indices according to user's filter preferences.
        /// </summary>
        /// <param name="rowHandle"></param>
        /// <returns></returns>
        /// <remarks>DevExpress (DataViewBase)</remarks>
        public override int GetRowVisibleIndexByHandle(int rowHandle)
        {
            // Returns -1 for an invalid handle and for a node hidden by the filter, so hidden rows
            // have no visible index.
            if (!IsValidRowHandle(rowHandle))
                return -1;

            TreeListNode node = NodesInfo.GetNodeByRowHandle(rowHandle);
            if (!(bool)NodeVisiblePI.GetValue(node, null)) return -1;
            return NodesInfo.GetVisibleIndexByNode(node);
        }

    }
}
