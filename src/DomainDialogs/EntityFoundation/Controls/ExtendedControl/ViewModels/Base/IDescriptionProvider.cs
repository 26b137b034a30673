namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Provides the description of the element.
	/// </summary>
	public interface IDescriptionProvider
	{
        /// <summary>
        /// The description of the element.
        /// </summary>
        string Description { get; }
	}
}
