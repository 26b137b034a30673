/*
 * Serves as the shared view model for the two modal custom-attribute windows, one for string
 * values and one for file values. ShowDialog prepares a new attribute and ShowPropertiesDialog
 * loads an existing one. Both attach this object as the window's DataContext, block until the
 * window closes, and then dispose the commands. The window's type decides the default name and the
 * help context. OK is enabled only while the inherited error list exists and is empty; the Name
 * setter adds or removes its entry.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.PropertyChanged;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;
using Microsoft.Win32;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.CustomAttributeDialog
{
    public class CustomAttributeViewModel : BasePropertyChanged, ICustomAttributeViewModel
    {
        /// <summary>
        /// Fixed module numbers, combined with contextId to open help.
        /// </summary>
        private int mainModuleNumber = 101;
        private int subModuleNumber = 110;

        private string name;
        private string value;

        private IHelpContext helpContext;

        /// <summary>
        /// Set to a value for each window type when Help is clicked; it stays 0 until a recognised
        /// window type sets it.
        /// </summary>
        private int contextId;                 
        private Window dialog;

        private RelayCommand okCommand;
        private RelayCommand cancelCommand;
        private RelayCommand helpCommand;
        private RelayCommand getPathCommand;

        public string Name
        {
            get { return name; }
            set
            {
                // Name must not be null, because Trim is called on it; a blank or whitespace-only
                // name records an error, which disables OK. The name is still stored so the view
                // shows what was typed.
                if (string.IsNullOrEmpty(value.Trim()))
                {
                    AddError("Name", "Input can not be empty.", Severity.Error);
                }
                else
                {
                    DeleteError("Name");                    
                }

                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Value
        {
            get
            {
                return value; 
            }
            set
            {
                this.value = value;
                OnPropertyChanged("Value");
            }
        }               
        
        public ICommand OKButtonClicked
        {
            get
            {
                if (okCommand == null)
                {                    
                    // CanExecute is true only when the error list exists and holds no entries, so
                    // any validation error disables OK.
                    okCommand = new RelayCommand(param => OnOkButtonClicked(), can => errorList != null && errorList.Count == 0);
                }
                return okCommand;
            }
        }

        public ICommand CancelButtonClicked
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new RelayCommand(param => OnCancelButtonClicked(), can => true);
                }
                return cancelCommand;
            }
        }

        public ICommand HelpButtonClicked
        {
            get
            {
                if (helpCommand == null)
                {
                    helpCommand = new RelayCommand(param => OnHelpButtonClicked(), can => true);
                }
                return helpCommand;
            }
        }

        public ICommand GetPathCommand
        {
            get
            {
                if (getPathCommand == null)
                {
                    getPathCommand = new RelayCommand(param => OnGetPathClicked(), can => true);
                }
                return getPathCommand;
            }
        }

        public bool? ShowDialog(Window dialog)
        {
            this.dialog = dialog;
            // The default name is written to the field, so it skips validation and raises no
            // change notice; the view reads it once DataContext is set below.
            if (this.dialog as CustomStringAttributeView != null)
	        {
		        name = "CustomStringAttribute";
                Value = string.Empty;
	        }
            if (this.dialog as CustomFileAttributeView != null)
	        {
		        name = "CustomFileAttribute";
                Value = string.Empty;
	        }
            // DataContext is assigned only after the defaults are in place, so the first binding
            // pass sees them.
            this.dialog.DataContext = this;          
           
            bool? result = this.dialog.ShowDialog();
            // The commands are disposed after the window closes, whatever the result.
            Dispose();
            return result;
        }

        public bool? ShowPropertiesDialog(Window dialog, CustomAttribute customAttribute)
        {
            this.dialog = dialog;                        
            // Here DataContext is set before Name is assigned through the property, so the loaded
            // name is validated and the change is raised to the view.
            this.dialog.DataContext = this;
            Name = customAttribute.Name;

            // Only a string or file attribute supplies a value; for any other type, Value keeps
            // what it held before.
            if (customAttribute as CustomStringAttribute != null)
            {
                Value = (customAttribute as CustomStringAttribute).StringAttributeValue;
            }
            if (customAttribute as CustomFileAttribute != null)
            {
                // The location as given, as the grid and Open show it, so OK parses it back unchanged.
                Value = (customAttribute as CustomFileAttribute).FileAttributeValue.OriginalString;
            }

            bool? result = this.dialog.ShowDialog();
            Dispose();
            return result;
        }        
        
        protected virtual void OnOkButtonClicked()
        {           
            if (this.dialog != null)
            {                
                // A true DialogResult makes the modal ShowDialog return true to the caller.
                this.dialog.DialogResult = true;
                this.dialog.Close();                
            }            
        }

        protected virtual void OnCancelButtonClicked()
        {
            if (this.dialog != null)
            {                
                // No DialogResult is set, so ShowDialog returns false.
                this.dialog.Close();
            }
        }        

        protected virtual void OnHelpButtonClicked()
        {
             if (this.dialog as CustomStringAttributeView != null)
             {
                 // The help topic depends on the window type; any other window keeps the previous
                 // contextId.
                 contextId = 110;
             }
             if (this.dialog as CustomFileAttributeView != null)
             {
                 contextId = 111;
             }

             helpContext = HelpManager.CreateHelpContext(mainModuleNumber, subModuleNumber, contextId);
             // No help is shown when the manager returns no context.
             if (null != helpContext)
             {
                 helpContext.Show();
             }     
        }

        protected virtual void OnGetPathClicked()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // ShowDialog returns a nullable bool, so only an explicit true stores the path;
            // cancelling leaves Value unchanged.
            if (openFileDialog.ShowDialog() == true)
            {
                Value = openFileDialog.FileName;
            }
        }

        private void Dispose()
        {
            // Each command is disposed only if its getter created it.
            if (okCommand != null)
                okCommand.Dispose();
            if (cancelCommand != null)
                cancelCommand.Dispose();
            if (helpCommand != null)
                helpCommand.Dispose();
            if (getPathCommand != null)
                getPathCommand.Dispose();
        }
    }
}
