namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Indicates whether the view model has some control with popups open.
	/// </summary>
	public interface IHasPopup
	{
		/// <summary>
		/// Gets a value indicating whether this instance is popup open.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is popup open; otherwise, <c>false</c>.
		/// </value>
		bool IsPopupOpened { get; }
	}


}
