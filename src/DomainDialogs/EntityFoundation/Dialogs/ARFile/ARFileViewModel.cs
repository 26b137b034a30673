/*
 * Edits the file location of an AUTOSAR file element in a sized property dialog. A lazily created
 * command opens a save-file picker and stores the chosen path in the element's Uri. The path is
 * made relative to the project file when the project has one. After storing it, the code raises a
 * change notification so the bound path text refreshes. The command is disposed when the dialog
 * closes.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Win32;
using torneTec.SystemDesk;
using torneTec.SystemDesk.Components;
using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase.Helper;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;
using torneTec.SystemDesk.Entities.EntityFoundation;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARFile
{
    [EntityTypeAttributeWPF(typeof (Entities.EntityFoundation.IARFile))]
    public class ARFileViewModel : EntityPropertyViewModel<Entities.EntityFoundation.IARFile, ARFileView>
    {
        private RelayCommand getPathCommand;

        public ARFileViewModel()
        {
            DialogMinHeight = 180;
            DialogHeight = 180;
            DialogMinWidth = 400;
            DialogWidth = 550;
        }

        public override string DialogTitle
        {
            // A fixed title replaces the base class title, which is derived from the element type.
            get { return "AUTOSAR File"; }
        }

        public string ARFilePath
        {
            // A missing Uri shows as an empty box rather than throwing. OriginalString keeps
            // relative paths exactly as they were stored.
            get { return Element.Uri.Value == null ? string.Empty : Element.Uri.Value.OriginalString; }
        }

        public ICommand GetPathCommand
        {
            get
            {
                if (getPathCommand == null)
                {
                    getPathCommand = new RelayCommand(GetPathButtonClick, item => true);
                }

                return getPathCommand;
            }
        }

        public override void BeforeOpeningDialog()
        {
            base.BeforeOpeningDialog();
        }

        public override void BeforeClosingDialog()
        {
            if (getPathCommand != null)
            {
                getPathCommand.Dispose();
            }

            base.BeforeClosingDialog();
        }

        private void GetPathButtonClick(object obj)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "AUTOSAR File (*.arxml)|*.arxml|All files (*.*)|*.*";
            dialog.FileName = ARFilePath; 
            // ShowDialog returns a nullable bool, so a null result counts as cancel and nothing
            // changes.
            if (dialog.ShowDialog() ?? false)
            {
                string path = dialog.FileName;
                String fileName = this.Element.GetProject().File.Value;
                // With no project file name there is nothing to be relative to, so the chosen path
                // is stored as given.
                var uri = String.IsNullOrEmpty(fileName) ? null : new Uri(fileName);
                var newUri = new Uri(path, UriKind.RelativeOrAbsolute);
                // Example: project C:\p\proj.sdp and chosen C:\p\data\a.arxml give the relative
                // Uri data/a.arxml.
                Element.Uri.TrySet(uri != null ? uri.MakeRelativeUri(newUri) : newUri);
                OnPropertyChanged("ARFilePath");
            }
        }
    }
}
