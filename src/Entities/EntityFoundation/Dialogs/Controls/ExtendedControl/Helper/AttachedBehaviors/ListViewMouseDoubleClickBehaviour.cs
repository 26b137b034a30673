/*
 * Binds a command to a ListView through the attached MouseDoubleClick property. Setting it from
 * null to a command subscribes to the ListView's MouseDoubleClick, and clearing it unsubscribes.
 * Each double click runs the current command with the selected item.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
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
      var listView = target as ListView;
      if (listView != null)
      {
        // Swapping one command for another leaves the subscription alone, since the handler reads
        // the property each time it fires.
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          listView.MouseDoubleClick += RowDoubleClick;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          listView.MouseDoubleClick -= RowDoubleClick;
        }
      }
    }

    private static void RowDoubleClick(object sender, MouseButtonEventArgs e)
    {
      var listView = sender as ListView;
      if (listView != null)
      {
        var command = (ICommand)listView.GetValue(RowDoubleClickProperty);
        // CanExecute is not consulted, and SelectedItem is passed as it is, which is null when
        // nothing is selected.
        command.Execute(listView.SelectedItem);
      }
    }

    #endregion    
  }
}
