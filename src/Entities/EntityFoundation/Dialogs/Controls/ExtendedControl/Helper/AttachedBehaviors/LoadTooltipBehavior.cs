/*
 * Gives a FrameworkElement a tooltip whose text is read from an attached IDescriptionProvider only
 * when the tooltip is about to open. Setting the provider puts a placeholder tooltip in place and
 * hooks ToolTipOpening; clearing it removes both. Each opening reads Description again and shows
 * it in a wrapping TextBlock, or shows the placeholder when it is empty.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  public class LoadTooltipBehavior
  {
    #region Tooltip property and attached dependency property

    public static DependencyProperty ToolTipProperty =
        DependencyProperty.RegisterAttached(
            "ToolTip",
            typeof(IDescriptionProvider),
            typeof(LoadTooltipBehavior),
            new UIPropertyMetadata(ToolTipChanged));

    public static void SetToolTip(DependencyObject target, IDescriptionProvider value)
    {
      target.SetValue(ToolTipProperty, value);
    }

    #endregion
    #region Attached dependency property
    private static void ToolTipChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var element = target as FrameworkElement;
      if (element != null)
      {
        if ((e.NewValue != null) && (e.OldValue == null))
        {
          // WPF raises ToolTipOpening only while ToolTip is non-null, so the placeholder has to be
          // set for the lazy load to happen.
          element.ToolTip = Resources.AdvancedTab_NoTooltipAvailable;
          element.ToolTipOpening += ToolTipOpening;
        }
        else if ((e.NewValue == null) && (e.OldValue != null))
        {
          element.ToolTip = null;
          element.ToolTipOpening -= ToolTipOpening;
        }
      }
    }

    private static void ToolTipOpening(object sender, ToolTipEventArgs e)
    {
      var element = sender as FrameworkElement;
      if (element != null)
      {
        IDescriptionProvider value = (IDescriptionProvider)element.GetValue(ToolTipProperty);
        // Read on every opening, so a description that changes later shows up the next time.
        string description = value.Description;
        if (string.IsNullOrEmpty(description))
        {
          element.ToolTip = Resources.AdvancedTab_NoTooltipAvailable;
        }
        else
        {
          TextBlock result = new TextBlock();
          result.Text = description;
          result.TextWrapping = TextWrapping.Wrap;
          // Long text wraps within 400 units of width and is cut off past 600 units of height.
          result.MaxWidth = 400;
          result.MaxHeight = 600;
          element.ToolTip = result;
        }
      }
    }

    #endregion
  }
}
