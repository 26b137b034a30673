using System;

using torneTec.SystemDesk.Core;
using torneTec.SystemDesk.Core.Messages;
using torneTec.SystemDesk.DomainDialogs.EntityFoundation.Properties;

namespace torneTec.SystemDesk.DomainDialogs.EntityFoundation.Messages
{
    /// <summary>
    /// Warning message that occours if you try to clear a property with type CompleteListDescriptor.
    /// </summary>
    public class ClearCompleteListDescriptorQuestionMessage : QuestionMessage
    {
        /// <summary>
        /// The module numbers are read from string resources, so a resource that is not numeric
        /// throws FormatException.
        /// </summary>
        internal ClearCompleteListDescriptorQuestionMessage(string propertyName)
        {
            ModuleName = Resources.SystemDeskComponentName;
            MainModuleNumber = Convert.ToInt32(Resources.MainModuleNumber);
            SubModuleNumber = Convert.ToInt32(Resources.SubModuleNumber);
            MessageCode = 1000;
            // The property name is the single message parameter, shown with yes/no buttons so the
            // caller can confirm the clear.
            AddParameter(propertyName);
            DialogFormat = DialogFormat.TitleBar
                            | DialogFormat.CloseButton
                            | DialogFormat.ButtonYesNo;
        }
    }

}
