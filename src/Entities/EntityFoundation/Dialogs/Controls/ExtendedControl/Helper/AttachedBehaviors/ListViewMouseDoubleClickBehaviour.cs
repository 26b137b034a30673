using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  /// <summary>
  /// Runs the attached command with the ListView's SelectedItem on every mouse double-click.
  /// </summary>
  public class ListViewMouseDoubleClickBehaviour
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
            typeof(ListViewMouseDoubleClickBehaviour),
            new UIPropertyMetadata(RowDoubleClickFired));

    private static void RowDoubleClickFired(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var dataGrid = target as ListView;
      if (dataGrid != null)
      {
        // Subscribes only on a null to non-null change and unsubscribes on the reverse. Replacing
        // one command with another keeps the single subscription, and the current command is read
        // at click time.
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          dataGrid.MouseDoubleClick += RowDoubleClick;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          dataGrid.MouseDoubleClick -= RowDoubleClick;
        }
      }
    }

    private static void RowDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var dataGrid = sender as ListView;
      if (dataGrid != null)
      {
        var command = (ICommand)dataGrid.GetValue(RowDoubleClickProperty);
        command.Execute(dataGrid.SelectedItem);
      }
    }

    #endregion    
  }
}
