/*
 * Forwards DevExpress TreeListView node collapsing to a command set through the attached
 * NodeCollapsing property. Setting the command from null hooks the view's NodeCollapsing event,
 * and clearing it unhooks it. Each collapse runs the current command with the collapsing node's
 * Content.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  public class NodeCollapsingBehavior
  {
    #region NodeCollapsing

    public static void SetNodeCollapsing(DependencyObject target, ICommand value)
    {
      target.SetValue(NodeCollapsingProperty, value);
    }

    public static DependencyProperty NodeCollapsingProperty =
      DependencyProperty.RegisterAttached(
        "NodeCollapsing",
        typeof(ICommand),
        typeof(NodeCollapsingBehavior),
        new UIPropertyMetadata(NodeCollapsingFired));

    private static void NodeCollapsingFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var dataGrid = target as TreeListView;
      if (dataGrid != null)
      {
        // Only null-to-command and command-to-null changes alter the subscription; a replaced
        // command is picked up because the handler rereads the property.
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          dataGrid.NodeCollapsing += NodeCollapsing;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          dataGrid.NodeCollapsing -= NodeCollapsing;
        }
      }
    }

    private static void NodeCollapsing(object sender, TreeListNodeAllowEventArgs e)
    {
      var dataGrid = sender as TreeListView;
      if (dataGrid != null)
      {
        var command = (ICommand)dataGrid.GetValue(NodeCollapsingProperty);
        // CanExecute is not checked and the event args are left as they are, so the command cannot
        // stop the collapse through this handler.
        command.Execute(e.Node.Content);
      }
    }

    #endregion    
  }
}
