namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	public interface IHasValue
	{
		/// <summary>
		/// Value of an (complex) object.
		/// </summary>
		/// <value>The value of an (complex) object.</value>
		IBaseElementViewModel Value { get; }

		/// <summary>
		/// This is reported apart from Value for bindings that need a plain flag.
		/// </summary>
		bool HasValue { get; }

	}
}
