namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
    /// <summary>
    /// Marks a tree node that shows a named element under its short name.
    /// </summary>
    public interface INamedElementViewModel
    {
    }
}
