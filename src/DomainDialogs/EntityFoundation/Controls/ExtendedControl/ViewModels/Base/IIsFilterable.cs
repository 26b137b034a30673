namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// Preserves elements as long as the FilterPropertyName is as expected.
	/// </summary>
	public interface IIsFilterable
	{
		/// <summary>
		/// Gets the name of the property.
		/// </summary>
		/// <value>PropertyChanged name.</value>
		string PropertyName { get; }
	}
}
