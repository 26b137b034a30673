using System;
using DevExpress.Xpf.Editors;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper
{
    /// <summary>
    /// Additional ComboBox control for control template in resource dictionary
    /// </summary>
    public class CustomComboBoxControl : ComboBoxEdit
    {
        public CustomComboBoxControl()
            : base()
        {
            this.EditValueChanged += new EditValueChangedEventHandler(CustomComboBoxControl_EditValueChanged);
        }

        private void CustomComboBoxControl_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // The first enum value the cell shows fills the drop-down with every value of its type.
            if (ItemsSource == null && e.NewValue is Enum)
                ItemsSource = Enum.GetValues(e.NewValue.GetType());

            // A null new value leaves the shown text as it was, so clearing the value does not
            // blank the text; otherwise the text becomes the value's ToString().
            if (e.NewValue != null)
                base.Text = e.NewValue.ToString();
        }
    }
}
