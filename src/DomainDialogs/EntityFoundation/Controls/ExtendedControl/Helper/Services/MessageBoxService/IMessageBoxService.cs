namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.MessageBoxService
{
	/// <summary>
	/// Service for showing message boxes.
	/// </summary>
	public interface IMessageBoxService
	{
		/// <summary>
		/// Shows the clear complete list descriptor question message.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		bool ShowClearCompleteListDescriptorQuestionMessage(string propertyName);
	}
}
