using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Messages;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Controls.ExtendedControl.Helper.Services.MessageBoxService
{
    /// <summary>
    /// Class for all MessageBoxes arising from user interaction
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Shows the clear complete list descriptor question message.
        /// </summary>
        /// <returns></returns>
        public bool ShowClearCompleteListDescriptorQuestionMessage(string propertyName)
        {
            // A new message object is built on every call, so the property name is always the
            // current one.
            ClearCompleteListDescriptorQuestionMessage message = new ClearCompleteListDescriptorQuestionMessage(propertyName);
            torneTec.SystemDesk.Core.MessageHelper.DisplayedMessageAdapter adapter = message.Submit().Display();

            // Only an explicit Yes counts as consent; any other dialog result, such as No or a
            // closed dialog, returns false and the entries are kept.
            if (adapter.DialogResult == DialogResultCode.Yes)
            {
                return true;
            }
            return false;
        }
    }
}
