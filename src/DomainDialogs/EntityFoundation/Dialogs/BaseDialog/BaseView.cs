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
            // Loads the XAML, whose only content is the standard entity property view.
            this.InitializeComponent();
        }
    }
}
