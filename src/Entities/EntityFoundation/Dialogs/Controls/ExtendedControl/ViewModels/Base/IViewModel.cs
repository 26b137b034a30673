/*
 * Base contract for tree view models: change notification, disposal with a Disposed flag, and
 * per-property validation errors added with a severity, Error by default.
 */
using System;
using System.ComponentModel;
using torneTec.SystemDesk.Core;

namespace torneTec.SystemDesk.Entities.EntityFoundation.Dialogs.Controls.ExtendedControl.ViewModels.Base
{
	/// <summary>
	/// ViewControl for EntityWrapper
	/// </summary>
	public interface IViewModel : INotifyPropertyChanged, IDisposable
	{
		bool Disposed
		{
			get;
		}

		void OnPropertyChanged(string propertyName);

		void AddValidationError(string propertyName, string errorMessage, Severity errorType = Severity.Error);

		void DeleteValidationError(string propertyName);
	}
}
