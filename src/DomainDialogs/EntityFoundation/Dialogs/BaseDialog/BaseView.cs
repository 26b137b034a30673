using System.Windows.Media.Animation;
using torneTec.SystemDesk.DialogFoundationWPF.DialogBase;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Dialogs.BaseDialog
{
    /// <summary>
    /// Implementation of the BaseDialog view.
    /// </summary>
    public partial class BaseView : torneTec.SystemDesk.DialogFoundationWPF.DialogBase.BaseView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseView"/> class.
        /// </summary>
        public BaseView()
        {
            // Loads the empty XAML shell, so the base dialog layout is used unchanged.
            this.InitializeComponent();
        }
    }
}
