/*
 * Forwards DevExpress TreeListView node expanding to a command set through the attached
 * NodeExpanding property. Setting the command from null hooks the view's NodeExpanding event, and
 * clearing it unhooks it. Each expansion runs the current command with the expanding node's
 * Content.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  public class NodeExpandingBehavior
  {
    #region NodeExpanding

    public static void SetNodeExpanding(DependencyObject target, ICommand value)
    {
      target.SetValue(NodeExpandingProperty, value);
    }

    public static DependencyProperty NodeExpandingProperty =
      DependencyProperty.RegisterAttached(
        "NodeExpanding",
        typeof(ICommand),
        typeof(NodeExpandingBehavior),
        new UIPropertyMetadata(NodeExpandingFired));

    private static void NodeExpandingFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var dataGrid = target as TreeListView;
      if (dataGrid != null)
      {
        // Only null-to-command and command-to-null changes alter the subscription; a replaced
        // command is picked up because the handler rereads the property.
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          dataGrid.NodeExpanding += NodeExpanding;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          dataGrid.NodeExpanding -= NodeExpanding;
        }
      }
    }

    private static void NodeExpanding(object sender, TreeListNodeAllowEventArgs e)
    {
      var dataGrid = sender as TreeListView;
      if (dataGrid != null)
      {
        var command = (ICommand)dataGrid.GetValue(NodeExpandingProperty);
        // CanExecute is not checked and the event args stay untouched, so the command cannot stop
        // the expansion through this handler.
        command.Execute(e.Node.Content);
      }
    }

    #endregion    
  }
}
