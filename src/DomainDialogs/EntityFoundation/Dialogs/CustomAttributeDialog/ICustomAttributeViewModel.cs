using System.Windows;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.CustomAttributeDialog
{
	/// <summary>
	/// The interface of an ViewModel of a custom attribute.
	/// </summary>
	public interface ICustomAttributeViewModel
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		string Value { get; set; }

		/// <summary>
		/// Shows the dialog.
		/// </summary>
		/// <param name="dialog">The dialog.</param>
		bool? ShowDialog(Window dialog);

		/// <summary>
		/// Unlike ShowDialog, this also receives the CustomAttribute being edited. The bool? result
		/// mirrors Window.ShowDialog.
		/// </summary>
		bool? ShowPropertiesDialog(Window dialog, CustomAttribute customAttribute);
	}
}
