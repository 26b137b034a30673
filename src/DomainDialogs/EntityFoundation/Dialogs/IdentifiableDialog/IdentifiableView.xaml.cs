/*
 * Code-behind for the Identifiable dialog view, which derives from BaseView and only loads its
 * markup in the constructor.
 */
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;
using System.Windows;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.IdentifiableDialog
{
    /// <summary>
    /// Interaction logic for IdentifiableView.xaml
    /// </summary>
    public partial class IdentifiableView : BaseView
    {
       
        public IdentifiableView()
        {
            InitializeComponent();
        }        
    }
}
