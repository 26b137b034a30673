/*
 * Code-behind for a package dialog view on BaseView; it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.ARPackage
{
    public partial class ARPackageView : BaseView
    {
        public ARPackageView()
        {
            InitializeComponent();
        }
    }
}
