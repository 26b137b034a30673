using System;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Provides a value of a primitive type.
	/// </summary>
	public interface IPrimitiveValueProvider
	{
		/// <summary>
		/// Gets the type of the value.
		/// </summary>
		/// <value>The type of the value.</value>
		Type ValueType { get; }
		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		object Value { set; get; }
	}
}
