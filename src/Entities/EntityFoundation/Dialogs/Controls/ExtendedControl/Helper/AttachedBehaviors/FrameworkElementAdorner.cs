/*
 * Shows one FrameworkElement as the only visual and logical child of an adorner over another
 * FrameworkElement. It sizes the content to the room left in that element's adorner layer and
 * places it below or above the element. Layout runs in two passes: MeasureOverride measures the
 * content against the largest free area, then ArrangeOverride uses the content's desired height to
 * choose a side, sets Width, Height and AdornerOffsetY, and arranges the content there. Setting
 * HasPopupBehavior to true hooks mouse and key handlers that close the adorner on Escape or on a
 * press or wheel turn outside the content. Those handlers capture the mouse once the pointer
 * leaves, so outside events still arrive here. Closing removes the adorner from its layer and
 * calls AdornerBehavior.HideAdorner.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.Helper.AttachedBehaviors
{
  /// <summary>
  /// Enables any  <see cref="FrameworkElement"/> to be displayed in an <see cref="AdornerLayer"/>
  /// </summary>
  public class FrameworkElementAdorner : Adorner
  {
    /// <summary>
    /// Identifies the <see cref="HasPopupBehavior"/> dependency property. 
    /// This API supports the WPF infrastructure and is not intended to be used directly from your code.
    /// </summary>
    public static readonly DependencyProperty HasPopupBehaviorProperty =
        DependencyProperty.Register("HasPopupBehavior", typeof(bool),
                                    typeof(FrameworkElementAdorner), new PropertyMetadata(OnHasPopupBehaviorChanged));

    /// <summary>
    /// Identifies the <see cref="AdornerContent"/> dependency property. 
    /// This API supports the WPF infrastructure and is not intended to be used directly from your code.
    /// </summary>
    public static readonly DependencyProperty AdornerContentProperty =
        DependencyProperty.Register("AdornerContent", typeof(FrameworkElement), typeof(FrameworkElementAdorner));

    /// <summary>
    /// The parent <see cref="FrameworkElement"/> that owns the adorner.
    /// </summary>
    public FrameworkElement AdornedElement
    {
      // The base stores a UIElement; the cast holds because the constructor only accepts a
      // FrameworkElement.
      get { return (FrameworkElement)base.AdornedElement; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the adorner has popup behavior.
    /// </summary>
    public bool HasPopupBehavior
    {
      get { return (bool)GetValue(HasPopupBehaviorProperty); }
      set { SetValue(HasPopupBehaviorProperty, value); }
    }

    /// <summary>
    /// Gets or sets the <see cref="FrameworkElement"/> to display in the adorner.
    /// </summary>
    public FrameworkElement AdornerContent
    {
      get { return (FrameworkElement)GetValue(AdornerContentProperty); }
      set { SetValue(AdornerContentProperty, value); }
    }

    /// <summary>
    /// Gets or sets the <see cref="AdornerOffsetY"/> to display in the adorner.
    /// </summary>
    public double AdornerOffsetY { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="AdornerOffsetX"/> to display in the adorner.
    /// </summary>
    public double AdornerOffsetX { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:FrameworkElementAdorner"/> class.
    /// </summary>
    /// <param name="contentElement">The <see cref="FrameworkElement"/> to display in the adorner.</param>
    /// <param name="adornedElement">The parent <see cref="FrameworkElement"/> that owns the adorner.</param>
    public FrameworkElementAdorner(FrameworkElement contentElement, FrameworkElement adornedElement)
        : base(adornedElement)
    {
      // The content becomes the single visual and logical child; VisualChildrenCount,
      // GetVisualChild and LogicalChildren all answer from AdornerContent, so the property is set
      // before the child is attached.
      AdornerContent = contentElement;
      AddLogicalChild(contentElement);
      AddVisualChild(contentElement);
      // Unlike the popup handlers, KeyDown and Loaded are hooked for every instance, so Escape and
      // Return work even when HasPopupBehavior stays false.
      KeyDown += new KeyEventHandler(FrameworkElementAdorner_KeyDown);
      Loaded += new RoutedEventHandler(FrameworkElementAdorner_Loaded);
    }

    /// <summary>
    /// Subscribes only when the new value is true; a change to false adds or removes nothing here.
    /// The mouse handlers are taken off again in FrameworkElementAdorner_IsVisibleChanged once the
    /// adorner is hidden.
    /// </summary>
    private static void OnHasPopupBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var frameworkElementAdorner = (FrameworkElementAdorner)d;

      if (frameworkElementAdorner.HasPopupBehavior)
      {
        frameworkElementAdorner.IsVisibleChanged += new DependencyPropertyChangedEventHandler(frameworkElementAdorner.FrameworkElementAdorner_IsVisibleChanged);
        frameworkElementAdorner.MouseLeave += new MouseEventHandler(frameworkElementAdorner.fe_MouseLeave);
        frameworkElementAdorner.MouseMove += new MouseEventHandler(frameworkElementAdorner.fe_MouseMove);
        frameworkElementAdorner.PreviewMouseDown += new MouseButtonEventHandler(frameworkElementAdorner.fe_PreviewMouseDown);
        frameworkElementAdorner.PreviewMouseWheel += new MouseWheelEventHandler(frameworkElementAdorner.fe_PreviewMouseWheel);
        frameworkElementAdorner.MouseDown += new MouseButtonEventHandler(frameworkElementAdorner.fe_MouseDown);
        frameworkElementAdorner.MouseWheel += new MouseWheelEventHandler(frameworkElementAdorner.fe_MouseWheel);
        frameworkElementAdorner.PreviewKeyDown += new KeyEventHandler(frameworkElementAdorner.fe_PreviewKeyDown);
      }
    }

    /// <summary>
    /// Handled in the tunnelling phase, so Escape and Tab reach the adorner before the focused
    /// control inside the content can act on them.
    /// </summary>
    private void fe_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        CloseAdorner();
        e.Handled = true;
      }

      // Tab moves focus by hand from the focused element and is then marked handled, so the
      // default tab navigation does not also run; either Shift key reverses the direction.
      if (e.Key == Key.Tab)
      {
        TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
        if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)))
        {
          request = new TraversalRequest(FocusNavigationDirection.Previous);
        }

        UIElement keyboardFocus = Keyboard.FocusedElement as UIElement;
        if (keyboardFocus != null)
        {
          keyboardFocus.MoveFocus(request);
        }

        e.Handled = true;
      }
    }

    /// <summary>
    /// Bubbling key handler: the content's controls see these keys first, and only keys they leave
    /// unhandled arrive here.
    /// </summary>
    private void FrameworkElementAdorner_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        CloseAdorner();
        e.Handled = true;
      }

      // Return runs the command of the first IsDefault button inside the presented content,
      // passing the adorner content's DataContext, when it has a command that can execute. This
      // only happens when AdornerContent is a ContentPresenter holding a FrameworkElement.
      if (e.Key == Key.Return)
      {
        var contentPresenter = AdornerContent as ContentPresenter;
        if (contentPresenter != null && contentPresenter.Content is FrameworkElement)
        {
          FrameworkElement button = LayoutHelper.FindElement(contentPresenter.Content as FrameworkElement, x => x is System.Windows.Controls.Button && ((System.Windows.Controls.Button)x).IsDefault);

          // Focusing the button first moves keyboard focus off the control being edited before the
          // command runs with the content's DataContext.
          if (button != null && button is System.Windows.Controls.Button && ((System.Windows.Controls.Button)button).Command != null
              && ((System.Windows.Controls.Button)button).Command.CanExecute(AdornerContent.DataContext))
          {
            button.Focus();
            (button as System.Windows.Controls.Button).Command.Execute(AdornerContent.DataContext);
            e.Handled = true;
          }
        }
      }

      // Up and Down are marked handled so they stop at the adorner and do not bubble on to its
      // ancestors.
      if (e.Key == Key.Up || e.Key == Key.Down)
      {
        e.Handled = true;
      }
    }

    /// <summary>
    /// Once the pointer is back inside the inset bounds, capture is dropped so the content's own
    /// controls get the mouse again; fe_MouseLeave takes capture back when the pointer leaves.
    /// </summary>
    private void fe_MouseMove(object sender, MouseEventArgs e)
    {
      if (IsMouseCaptured && IsPositionWithinControl(e.MouseDevice.GetPosition(this)))
      {
        ReleaseMouseCapture();
      }
    }

    /// <summary>
    /// Capturing on leaving routes later presses and wheel turns outside the content to this
    /// adorner, where the handlers below see them as outside and close it.
    /// </summary>
    private void fe_MouseLeave(object sender, MouseEventArgs e)
    {
      if (!IsMouseCaptured && !IsPositionWithinControl(e.MouseDevice.GetPosition(this)))
      {

        CaptureMouse();
        e.Handled = true;
      }
    }

    /// <summary>
    /// A wheel turn outside the inset bounds closes the adorner instead of scrolling what lies
    /// beneath.
    /// </summary>
    private void fe_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (!IsPositionWithinControl(e.MouseDevice.GetPosition(this)))
      {
        CloseAdorner();
        e.Handled = true;
      }
    }

    /// <summary>
    /// The same outside check runs in both the tunnelling and the bubbling press events; whichever
    /// runs first with the pointer outside closes the adorner and marks the event handled.
    /// </summary>
    private void fe_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      if (!IsPositionWithinControl(e.MouseDevice.GetPosition(this)))
      {
        CloseAdorner();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Wheel events that bubble up from the content are swallowed so they do not scroll ancestors
    /// of the adorner.
    /// </summary>
    private void fe_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      e.Handled = true;
    }

    private void fe_MouseDown(object sender, MouseButtonEventArgs e)
    {
      if (!IsPositionWithinControl(e.MouseDevice.GetPosition(this)))
      {
        CloseAdorner();
        e.Handled = true;
      }
    }

    /// <summary>
    /// On hiding, capture is released and the mouse and visibility handlers added by
    /// OnHasPopupBehaviorChanged are removed, so capture does not outlive the visible popup.
    /// </summary>
    internal void FrameworkElementAdorner_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var isVisible = (bool)e.NewValue;
      if (!isVisible)
      {
        ReleaseMouseCapture();

        IsVisibleChanged -= new DependencyPropertyChangedEventHandler(FrameworkElementAdorner_IsVisibleChanged);
        MouseLeave -= new MouseEventHandler(fe_MouseLeave);
        MouseMove -= new MouseEventHandler(fe_MouseMove);
        PreviewMouseDown -= new MouseButtonEventHandler(fe_PreviewMouseDown);
        MouseDown -= new MouseButtonEventHandler(fe_MouseDown);
        MouseWheel -= new MouseWheelEventHandler(fe_MouseWheel);
        PreviewMouseWheel -= new MouseWheelEventHandler(fe_PreviewMouseWheel);
      }
    }

    /// <summary>
    /// After load, the first BaseEdit found inside a ContentPresenter's content gets focus, but
    /// only if its editor is already active.
    /// </summary>
    private void FrameworkElementAdorner_Loaded(object sender, RoutedEventArgs e)
    {
      var contentPresenter = AdornerContent as ContentPresenter;
      if (contentPresenter != null && contentPresenter.Content is FrameworkElement)
      {
        FrameworkElement edit = LayoutHelper.FindElement(contentPresenter.Content as FrameworkElement, x => x is BaseEdit);
        if (edit != null && edit is BaseEdit && (edit as BaseEdit).IsEditorActive)
        {
          edit.Focus();
        }
      }
    }

    /// <summary>
    /// Capture is released before removal so the mouse is not left captured by an adorner that has
    /// left the layer; when the layer is null, only HideAdorner runs.
    /// </summary>
    internal void CloseAdorner()
    {
      ReleaseMouseCapture();
      var adornerLayer = AdornerLayer.GetAdornerLayer(AdornedElement);
      if (adornerLayer != null)
      {
        adornerLayer.Remove(this);
      }
      AdornerBehavior.HideAdorner(AdornedElement);
    }

    /// <summary>
    /// The point is in the adorner's coordinates, since callers pass GetPosition(this). The box is
    /// the content's area inset by 2 on each side: with offsets 0 and 0 and content 200 by 100 it
    /// is Rect(2, 2, 196, 96), so a point at (1, 50) counts as outside.
    /// </summary>
    private bool IsPositionWithinControl(Point p)
    {
      var bounds = new Rect(AdornerOffsetX + 2, AdornerOffsetY + 2, AdornerContent.ActualWidth - 4,
                            AdornerContent.ActualHeight - 4);
      return bounds.Contains(p);
    }

    /// <summary>
    /// The adorner's origin is the adorned element's top left, so the offsets place the content
    /// relative to that element. AdornerOffsetX is used as the caller set it, while AdornerOffsetY,
    /// Width and Height come from CalculateOffsetsAndSize.
    /// </summary>
    protected override Size ArrangeOverride(System.Windows.Size finalSize)
    {
      CalculateOffsetsAndSize(finalSize);
      AdornerContent.Arrange(new Rect(AdornerOffsetX, AdornerOffsetY, Width, Height));


      return finalSize;
    }

    /// <summary>
    /// The incoming constraint is ignored; the content is measured against the free area of the
    /// layer, and its DesiredSize.Height then drives the choice made during arrange.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      Size finalSize = GetMaximumAvailableSize(); 
      AdornerContent.Measure(finalSize);
      return finalSize;
    }

    protected override int VisualChildrenCount
    {
      get { return 1; }
    }

    /// <summary>
    /// The index is not checked, since there is one child.
    /// </summary>
    protected override Visual GetVisualChild(int index)
    {
      return AdornerContent;
    }

    protected override IEnumerator LogicalChildren
    {
      get
      {
        return new ArrayList { AdornerContent }.GetEnumerator();
      }
    }

    /// <summary>
    /// Takes the content out of the adorner's logical and visual trees, which lets it be given
    /// another parent afterwards.
    /// </summary>
    public void DisconnectChild()
    {
      RemoveLogicalChild(AdornerContent);
      RemoveVisualChild(AdornerContent);
    }

    /// <summary>
    /// Computes the widest and tallest box the content may use, measured from the adorned element's
    /// top left within the adorner layer.
    /// </summary>
    private Size GetMaximumAvailableSize()
    { 
      var root = AdornerBehavior.GetAdornerLayer(AdornedElement);
   
      // Example: layer height 800 and element top 300 give 500 below and 300 - 10 = 290 above; the
      // larger value, 500, becomes the height.
      var availableSpaceBelow = (root.ActualHeight - AdornedElement.TranslatePoint(new Point(0, 0), root).Y);
      // The expression reduces to the element's top Y in the layer, which is the room above it.
      var availableSpaceAbove = (root.ActualHeight - (root.ActualHeight - AdornedElement.TranslatePoint(new Point(0, 0), root).Y));
      // Only the room above loses this 10-unit bottomOffset.
      const double bottomOffset = 10.0;  
      double usableSpaceAbove = availableSpaceAbove - bottomOffset;

      // Example: a layer width of 1000 and an element left of 700 give 1000 - 700 - 18 = 282 as
      // the width.
      const double rightMargin = 18.0;
      // Never below zero, which Size refuses, when the element lies within the margin.
      double availableSpaceforPopup = Math.Max(0.0, root.ActualWidth - AdornedElement.TranslatePoint(new Point(0, 0), root).X - rightMargin);

      return new Size(availableSpaceforPopup, (usableSpaceAbove > availableSpaceBelow) ? usableSpaceAbove : availableSpaceBelow);
    }
 
    /// <summary>
    /// Picks the side for the content from its measured height, requiring 4 units beyond it.
    /// Example: layer height 800, element top 600, element height 30 and desired height 250 give
    /// 200 below, short of 254, and 600 above, which fits. AdornerOffsetY then becomes -(250 - 30)
    /// = -220, so the content ends level with the element's bottom.
    /// </summary>
    private void CalculateOffsetsAndSize(Size finalSize)
    {
      var root = AdornerBehavior.GetAdornerLayer(AdornedElement);
      var rootHeight = root.ActualHeight;

      var relativeTopPosition = AdornedElement.TranslatePoint(new Point(0, 0), root).Y;
      var availableSpaceBelow = (rootHeight - relativeTopPosition);
      // Same reduction as in GetMaximumAvailableSize, but without the 10-unit bottomOffset.
      var availableSpaceAbove = (rootHeight - (rootHeight - relativeTopPosition));

      double desiredHeight = AdornerContent.DesiredSize.Height;
      Width = finalSize.Width;

      const double offset = 4.0;

      if (availableSpaceBelow >= desiredHeight + offset)
      {
        AdornerOffsetY = 0;
        Height = desiredHeight;
      }
      else if (availableSpaceAbove >= desiredHeight + offset)
      {
        AdornerOffsetY = -1 * Math.Abs(desiredHeight - AdornedElement.ActualHeight);
        Height = desiredHeight;
      }
      else
        //Not enough space above or below, use direction with more space
      {
        // Example: layer height 800, element top 380, element height 30 and desired height 500
        // give 420 below and 380 above, and neither reaches 504. Below wins, so the offset is 0
        // and the height is cut to 420. Had above been larger, the offset would be -(380 - 30) =
        // -350 with height 380.
        if (availableSpaceBelow >= availableSpaceAbove)
        {
          AdornerOffsetY = 0;
          Height = availableSpaceBelow;
        }
        else if (availableSpaceAbove >= availableSpaceBelow)
        {
          AdornerOffsetY = -1 * Math.Abs(availableSpaceAbove - AdornedElement.ActualHeight);
          Height = availableSpaceAbove;
        }
      }
    }
  }
}
