/*
 * Derives a DevExpress ButtonEdit whose constructor first runs the base constructor and then
 * subscribes a private handler to the instance's own EditValueChanged event.
 */
using DevExpress.Xpf.Editors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper
{
    /// <summary>
    /// Additional TextEdit control for control template in resource dictionary
    /// </summary>
    public class CustomButtonEditControl : ButtonEdit
    {
        public CustomButtonEditControl()
            : base()
        {
            this.EditValueChanged += new EditValueChangedEventHandler(CustomTextEditControl_EditValueChanged);
        }

        private void CustomTextEditControl_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
        }
    }
}
