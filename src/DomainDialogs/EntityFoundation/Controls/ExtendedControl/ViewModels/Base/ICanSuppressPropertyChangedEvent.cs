namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Interface to set whether PropertyChanged event should be suppressed when editing GUI.
	/// </summary>
	public interface ICanSuppressPropertyChangedEvent : ITreeViewModelElement
	{

		/// <summary>
		/// Gets or sets a value indicating whether [suppress property changed event].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [suppress property changed event]; otherwise, <c>false</c>.
		/// </value>
		bool SuppressPropertyChanged { get; set; }
	}
}
