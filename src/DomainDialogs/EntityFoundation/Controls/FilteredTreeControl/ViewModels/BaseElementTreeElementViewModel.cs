/*
 * Wraps an IBaseElement as a node for the filtered tree. The label is the element's runtime type
 * name, and the icon falls back to the element's own WPF image until one is set.
 */
namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl.ViewModels
{
  using torneTec.SystemDesk.Entities.EntityFoundation.Core;
  using System.Windows.Media;
  using System.Windows;

  public class BaseElementTreeElementViewModel : TreeElementViewModel
  {
    private IBaseElement element;
    private ImageSource icon;

    public BaseElementTreeElementViewModel(IBaseElement element)
    {
      this.Element = element;
    }    

    public override string DisplayName
    {
      get
      {
        return this.Element.GetType().Name;
      }
      // Assignments are discarded, so DisplayName always follows the element's type.
      protected set
      {
      }
    }

    public override ImageSource Icon
    {
      get
      {
        // With no icon set, Element must implement IContainsIcons or the cast throws
        // InvalidCastException.
        if (this.icon == null)
          return ((IContainsIcons)this.Element).ActualWpfImage.Source;

        return this.icon;
      }
      protected set
      {
        this.icon = value;
      }
    }

    public IBaseElement Element
    {
      get
      {
        return this.element;
      }
      set
      {
        this.element = value;
        OnPropertyChanged("Element");
      }
    }
  }
}
