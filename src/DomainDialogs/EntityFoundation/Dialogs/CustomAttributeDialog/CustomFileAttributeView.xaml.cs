/*
 * Code-behind for the file-attribute window; CustomAttributeViewModel checks for this window type
 * when it chooses the file defaults and the help context.
 */
using System.Windows;
using System.Windows.Controls;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.CustomAttributeDialog
{
    /// <summary>
    /// Interaktionslogik für CustomFileAttributeView.xaml
    /// </summary>
    public partial class CustomFileAttributeView : Window
    {
        public CustomFileAttributeView()
        {
            InitializeComponent();
        }
    }
}
