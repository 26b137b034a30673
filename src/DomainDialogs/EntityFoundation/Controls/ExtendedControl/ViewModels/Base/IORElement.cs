namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Interface that describes an objectReference (ObjectReferenceListElementViewModel OR CompuConstRefInverseListElementViewModel}
	/// </summary>
	public interface IORElement : ITreeViewModelElement
	{

		/// <summary>
		/// ARPath (Typedef..)
		/// </summary>
		string ARPath { get; }

		/// <summary>
		/// Base (e.g EcucDefinitionCollection)
		/// </summary>
		string Base { get; }

		/// <summary>
		/// Dest (e.g. TypedefObject)
		/// </summary>
		string Dest { get; }
	}
}
