using System.ComponentModel;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls
{
	/// <summary>
	/// The generic IElementWrapperBase&lt;TBaseElement&gt; does not derive from this one, so a
	/// wrapper needing both must implement both.
	/// </summary>
	public interface IElementWrapperBase : INotifyPropertyChanged
	{
		/// <summary>
		/// Gets or sests the element.
		/// </summary>
		/// <value>The element.</value>
		object Element { get; set; }
	}

	public interface IElementWrapperBase<TBaseElement> : INotifyPropertyChanged
		where TBaseElement : class
	{
		/// <summary>
		/// Gets or sests the element.
		/// </summary>
		/// <value>The element.</value>
		TBaseElement Element { get; set; }
	}

}
