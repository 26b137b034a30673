/*
 * Code-behind for the string-attribute window; CustomAttributeViewModel checks for this window
 * type when it chooses the string name and the help context.
 */
using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.DialogFoundationWPF.WPFHelper;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.CustomAttributeDialog
{
    /// <summary>
    /// Interaktionslogik für CustomStringAttributeView.xaml
    /// </summary>
    public partial class CustomStringAttributeView : Window
    {
        public CustomStringAttributeView()
        {
            InitializeComponent();
        }
    }
}
