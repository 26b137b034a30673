/*
 * Runs a command bound through the attached MouseDoubleClick property when a row of a DevExpress
 * TreeListView is double-clicked. Setting the command from null hooks RowDoubleClick, and clearing
 * it unhooks it. A double click with the pointer directly over a Grid, Border, Image, Rectangle or
 * Path is marked handled and ignored. Otherwise the command receives the hit row's node Content.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using System.Windows.Shapes;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  public class RowDoubleClickAttachedBehavior
  {
    #region MouseDoubleClick

    public static void SetMouseDoubleClick(DependencyObject target, ICommand value)
    {
      target.SetValue(RowDoubleClickProperty, value);
    }

    public static DependencyProperty RowDoubleClickProperty =
        DependencyProperty.RegisterAttached(
            "MouseDoubleClick",
            typeof(ICommand),
            typeof(RowDoubleClickAttachedBehavior),
            new UIPropertyMetadata(RowDoubleClickFired));

    private static void RowDoubleClickFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var dataGrid = target as TreeListView;
      if (dataGrid != null)
      {
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          dataGrid.RowDoubleClick += RowDoubleClick;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          dataGrid.RowDoubleClick -= RowDoubleClick;
        }
      }
    }

    private static void RowDoubleClick(object sender, RowDoubleClickEventArgs e)
    {
      var dataGrid = sender as TreeListView;
      if (dataGrid != null)
      {
        // Mouse.DirectlyOver is the topmost element under the pointer, so double clicks landing on
        // those panels and shapes inside the row are filtered out before any command runs.
        IInputElement directlyOverControl = Mouse.DirectlyOver;

      	if(directlyOverControl is Grid || directlyOverControl is Border || directlyOverControl is Image || directlyOverControl is Rectangle || directlyOverControl is Path)
      	{
					e.Handled = true;
      		return;
      	}

        // Read at fire time, so the latest bound command is used; CanExecute is not consulted.
        var command = (ICommand)dataGrid.GetValue(RowDoubleClickProperty);
        // Maps the hit row handle to its node so that the node's Content is what the command
        // receives; a handle with no node runs nothing.
        var node = dataGrid.GetNodeByRowHandle(e.HitInfo.RowHandle);
        if (node != null)
        {
          command.Execute(node.Content);
        }
      }
    }

    #endregion    
  }
}
