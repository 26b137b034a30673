/*
 * Exposes two bool attached dependency properties whose values are mirrored onto the control's
 * child author text box and label. Setting either one, through its wrapper property or SetValue,
 * runs a static change callback that casts the owner to AuthorControl and copies the new value to
 * those children. IsReadOnly reaches only the text box; IsEnabled reaches both.
 */
using System.Windows;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
public partial class AuthorControl
{
    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.RegisterAttached(
            nameof (IsReadOnly),
            typeof (bool),
            typeof (AuthorControl),
            new PropertyMetadata(new PropertyChangedCallback(IsReadOnlyChanged)));
    
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached(
            nameof(IsEnabled),
            typeof (bool),
            typeof (AuthorControl),
            new PropertyMetadata(new PropertyChangedCallback(IsEnabledChanged)));

    public AuthorControl()
    {
      // Must run before the SetValue calls below, because the change callbacks use textAuthor and
      // labelAuthor, which component initialization assigns.
      this.InitializeComponent();
      // Moving IsEnabled from its false default to true fires IsEnabledChanged, so both children
      // start enabled.
      this.SetValue(IsEnabledProperty, true);
      this.SetValue(IsReadOnlyProperty, false);
    }

    public bool IsReadOnly
    {
      get { return (bool) this.GetValue(IsReadOnlyProperty); }
      set { this.SetValue(IsReadOnlyProperty, value); }
    }

    public bool IsEnabled
    {
      get { return (bool) this.GetValue(IsEnabledProperty); }
      set { this.SetValue(IsEnabledProperty, value); }
    }

    private static void IsReadOnlyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      // The cast requires d to be an AuthorControl; if the attached property is set on any other
      // element, it throws InvalidCastException.
      var authorControl = (AuthorControl) d;
      authorControl.textAuthor.IsReadOnly = (bool) e.NewValue;
    }
    
    private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var authorControl = (AuthorControl) d;
      var newValue = (bool) e.NewValue;
      authorControl.textAuthor.IsEnabled = newValue;
      authorControl.labelAuthor.IsEnabled = newValue;
    }
}
}
