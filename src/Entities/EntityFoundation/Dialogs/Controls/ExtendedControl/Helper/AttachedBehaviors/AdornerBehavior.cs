using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  /// <summary>
  /// Finds the adorner layer of an element and takes the popup adorners off it again.
  /// </summary>
  public static class AdornerBehavior
  {
    /// <summary>
    /// Removes every <see cref="FrameworkElementAdorner"/> still shown over the element and
    /// releases its content, so the content can be shown again elsewhere.
    /// </summary>
    public static void HideAdorner(FrameworkElement adornedElement)
    {
      var adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
      var adorners = adornerLayer == null ? null : adornerLayer.GetAdorners(adornedElement);
      if (adorners == null)
      {
        return;
      }
      foreach (var adorner in adorners.OfType<FrameworkElementAdorner>())
      {
        adorner.DisconnectChild();
        adornerLayer.Remove(adorner);
      }
    }

    /// <summary>
    /// Gets the adorner layer above the element, or null when it has none.
    /// </summary>
    public static FrameworkElement GetAdornerLayer(FrameworkElement adornedElement)
    {
      return AdornerLayer.GetAdornerLayer(adornedElement);
    }
  }
}
