using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.ViewModels.Base;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper
{
	/// <summary>
	/// Helper class implementing <see cref="INotifyPropertyChanged"/> for controls that have an AR-Path (i.e. an object reference)
	/// </summary>
	public class ARPathEditInfo:INotifyPropertyChanged, IDisposable
	{
		#region Fields
		private RelayCommand setARPathCommand;
	    #endregion

		#region Properties

	    public ICommand SetARPathCommand
		{
			get
			{
				if (this.setARPathCommand == null)
				{
					this.setARPathCommand = new RelayCommand(this.SetARPath, this.CanSetArPath);
				}
				return this.setARPathCommand;
			}
		}

		/// <summary>
		/// Is this control in AR-Path edit mode
		/// </summary>
		public Boolean ARPathEditMode
		{
			get
			{
				return arPathEditMode;
			}
			set
			{
				arPathEditMode = value;

				// Entering or leaving edit mode clears the error and reloads path, base and dest
				// from the owner, so unsaved input is discarded.
				ActualARPathError = null;

				GetActualValues();

				OnPropertyChanged("ARPathEditMode");
			}
		}

		/// <summary>
		/// Returns if the current object has any errors caused by the new AR-Path
		/// </summary>
		public Boolean HasARPathError
		{
			get
			{
				// Null and empty both mean no error.
				return !String.IsNullOrEmpty(ActualARPathError);
			}
		}

		/// <summary>
		/// Error text of errors caused by the new AR-Path
		/// </summary>
		public String ActualARPathError
		{
			get
			{
				return this.actualARPathError;
			}
			set
			{
				actualARPathError = value;
				OnPropertyChanged("ActualARPathError");
				OnPropertyChanged("HasARPathError");
			}
		}

		/// <summary>
		/// Entered new ARPath
		/// </summary>
		public String ActualARPath
		{
			get
			{
				return actualARPath;
			}
			set
			{
				// if a base is set then the ARPath is used as deviation not as an absolute path which means that
				// the absolute path must not start with "/'
				if (!String.IsNullOrEmpty(value) && value.First() == '/')
				{
					// Only a leading '/' clears the base: "A/B" keeps it, "/A/B" clears it.
					ActualBase = null;
				}

				actualARPath = value;
				OnPropertyChanged("ActualARPath");
			}
		}

		/// <summary>
		/// Realized new dest
		/// </summary>
		public String ActualDest
		{
			get
			{
				return actualDest;
			}
			set
			{
				actualDest = value;
				OnPropertyChanged("ActualDest");
			}
		}

		/// <summary>
		/// Name of the new base
		/// </summary>
		public String ActualBase
		{
			get
			{
				return actualBase;
			}
			set
			{
				actualBase = value;
				OnPropertyChanged("ActualBase");
			}
		}

		private ICanEditARPath owner;
		/// <summary>
		/// Possible destinations of the object reference
		/// </summary>
		private IEnumerable<String> possibleDests;
		private Boolean arPathEditMode;
		private String actualARPath;
		private String actualDest;
		private String actualBase;
		private String actualARPathError;

		/// <summary>
		/// Possible destinations of the object reference
		/// </summary>
		public IEnumerable<String> PossibleDests
		{
			get
			{
				return possibleDests;
			}
			internal set
			{
				possibleDests = value;
			}
		}

        #endregion

		#region Constructor
		/// <summary>
		/// The owner receives SetARPath and, if it is an IORElement, supplies the current values.
		/// </summary>
		public ARPathEditInfo(ICanEditARPath owner, IEnumerable<String> possibleDests)
		{
			this.owner = owner;
			this.possibleDests = possibleDests;
		}

        #endregion

		#region INotifyPropertyChanged Members

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises the <see cref="PropertyChanged"/> event
		/// </summary>
		/// <param name="propertyName">Name of the property which changed</param>
		private void OnPropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			owner = null;
			possibleDests = null;

			// The command exists only if SetARPathCommand was read.
			if (this.setARPathCommand != null)
				this.setARPathCommand.Dispose();
		}

		#endregion

		#region Methods

        private bool CanSetArPath(object obj)
        {
            // The base is optional, but a path and a dest are both required before the command can
            // run.
            return !String.IsNullOrEmpty(this.ActualARPath) &&
                !String.IsNullOrEmpty(this.ActualDest);
		}

		private void SetARPath(object obj)
		{
			ElementCheckResult actualARPathResult = owner.SetARPath(ActualARPath, ActualDest, ActualBase);
			// ElementCheckResult converts to Boolean for success. On success, leaving edit mode
			// also clears the error and reloads the stored values. On failure the message is shown
			// and edit mode stays on.
			if (actualARPathResult)
			{
				ARPathEditMode = false;
			}
			else
			{
				ActualARPathError = actualARPathResult.MessageText;
				OnPropertyChanged("HasARPathError");
			}
		}

		private void GetActualValues()
		{
			if (owner is IORElement)
			{
				IORElement _owner = owner as IORElement;

				ActualARPath = _owner.ARPath;
				// The base is read after the path, because a path starting with '/' clears
				// ActualBase in its setter. The reverse order would lose the owner's base.
				ActualBase = _owner.Base;
				ActualDest = _owner.Dest;
			}
			else
			{
				// Owners that are not IORElement start with empty fields, which keeps
				// SetARPathCommand disabled.
				ActualARPath = null;
				ActualBase = null;
				ActualDest = null;
			}
		}

		#endregion
	}
}
