using System.Windows.Media;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Providers interface for IBaseElementViewModel
	/// </summary>
	public interface IBaseElementViewModel : ITreeViewModelElement
	{
		/// <summary>
		/// Gets the entity.
		/// </summary>
		object GetEntity();

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <value>The image.</value>
		ImageSource Image
		{
			get;
		}
		/// <summary>
		/// This is read-only here. Because this interface inherits INotifyPropertyChanged through
		/// ITreeViewModelElement, an implementation that changes it raises PropertyChanged itself.
		/// </summary>
		bool IsORefTarget
		{
			get;
		}
	}

	/// <summary>
	/// Providers interface for IBaseElementViewModel
	/// </summary>
	public interface IBaseElementViewModel<TElement> : IBaseElementViewModel
		where TElement : IBaseElement
	{

		/// <summary>
		/// Gets the entity.
		/// </summary>
		TElement Entity { get; }
	}
}
