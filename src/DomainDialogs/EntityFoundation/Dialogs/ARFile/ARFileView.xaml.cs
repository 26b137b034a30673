/*
 * Code-behind for a dialog view built on BaseView; the constructor only loads the markup, and the
 * view model drives everything else.
 */
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.ViewModelBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARFile
{
    public partial class ARFileView : BaseView
    {
        public ARFileView()
        {
            InitializeComponent();
        }
    }
}
