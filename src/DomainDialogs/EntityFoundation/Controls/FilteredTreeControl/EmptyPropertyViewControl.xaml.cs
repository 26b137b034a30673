using System.Windows;
using System.Windows.Controls;
using torneTec.SystemDesk.Entities.EntityFoundation.Core;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.FilteredTreeControl
{
    /// <summary>
    /// Represents an empty property view, used when no element is selected.
    /// </summary>
    public partial class EmptyPropertyViewControl : UserControl
    {
        /// <summary>
        /// Creates the Control.
        /// </summary>
        public EmptyPropertyViewControl()
        {
            // The markup only says that there is no selection, in place of a property view.
            InitializeComponent();
        }
    }
}
