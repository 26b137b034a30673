namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl
{
	/// <summary>
	/// Describes the ViewModel of an ExtendedControl.
	/// </summary>
	public interface IExtendedControlViewModel
	{
		#region properties

		/// <summary>
		/// These are the same four members as in ITreeViewModelElement, declared here, not
		/// inherited.
		/// </summary>
		bool HasValidationErrors { get; }

		int ErrorCount { get; }

		bool HasValidationWarnings { get; }

		int WarningCount { get; }
		#endregion properties

	}
}
